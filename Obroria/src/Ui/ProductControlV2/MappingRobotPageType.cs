/*
 * Identifies the mappingRobot page with token "robot_label"; the template selector shows it with
 * MappingRobotTemplate.
 */
namespace Obroria.Ui.ProductControlV2
{
    public class MappingRobotPageType : IProductControlPageType
    {
        public string PageNameToken => "robot_label";

        public ProductControlPages GetPageType()
        {
            return ProductControlPages.mappingRobot;
        }
    }
}
