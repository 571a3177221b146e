/*
 * Identifies the robot page (token "robot_label"); the selector has no robot case, so it falls
 * back to AirControlTemplate.
 */
namespace Obroria.Ui.ProductControlV2
{
    public class RobotPageType : IProductControlPageType
    {
        public string PageNameToken => "robot_label";

        public ProductControlPages GetPageType()
        {
            return ProductControlPages.robot;
        }
    }
}
