namespace Obroria.Ui.ProductControlV2
{
    /// <summary>
    /// One page of the product control carousel: its title token and which page it is.
    /// </summary>
    public interface IProductControlPageType
    {
        string PageNameToken { get; }

        ProductControlPages GetPageType();
    }
}
