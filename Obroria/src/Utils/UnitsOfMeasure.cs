namespace Obroria.Utils
{
    public enum UnitsOfMeasure
    {
        /// <summary>
        /// As the first member, NotSet is what default(UnitsOfMeasure) and zeroed fields read as.
        /// </summary>
        NotSet,
        Imperial,
        Metric
    }
}
