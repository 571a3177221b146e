namespace Obroria.RobotCore.Content.Models
{
    /// <summary>
    /// A ProductType that also carries the model number left after deduction; it can hold its own
    /// SubSkus.
    /// </summary>
    public class SubProductType : ProductType
    {
        /// <summary>
        /// The remaining product type after deducing as many SubProductTypes as possible
        /// </summary>
        public string ModelNumber { get; set; }
    }
}
