namespace Obroria.Ui.Models
{
    /// <summary>
    /// A view a product page hands out for its details, service, support or error help.
    /// </summary>
    public interface IViewObject
    {
    }
}
