/*
 * Identifies the crosswavex7 page with token "crosswave_x7_title"; the template selector shows it
 * with MultiSurfaceControlTemplate.
 */
namespace Obroria.Ui.ProductControlV2
{
    public class CrosswaveX7ControlPageType : IProductControlPageType
    {
        public string PageNameToken => "crosswave_x7_title";

        public ProductControlPages GetPageType()
        {
            return ProductControlPages.crosswavex7;
        }
    }
}
