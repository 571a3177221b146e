namespace Obroria.Controls
{
    /// <summary>
    /// The filter-life bar of the maintenance page.
    /// </summary>
    public class FilterProgressBar : ObroriaProgressBar
    {
    }
}
