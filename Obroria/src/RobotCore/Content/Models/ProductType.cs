using System.Collections.Generic;

namespace Obroria.RobotCore.Content.Models
{
    /// <summary>
    /// Describes a model. SubSkus nests further product types, and because SubProductType derives
    /// from ProductType, the tree can be several levels deep.
    /// </summary>
    public class ProductType
    {
        /// <summary>
        /// Remaining characters in current model number after removing one level of SubProductType. (SKU)
        /// </summary>
        public string BaseModelNumber { get; set; }
        public ModelType ModelType { get; set; }
        public ModelColor ModelColor { get; set; }
        public ProductFamily ProductFamily { get; set; }
        public List<SubProductType> SubSkus { get; set; }
    }
}
