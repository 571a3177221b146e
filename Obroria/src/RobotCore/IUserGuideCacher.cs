using System.Collections.Generic;
using System.Threading.Tasks;
using Obroria.RobotCore.Api.Client.Models;

namespace Obroria.RobotCore
{
    /// <summary>
    /// Takes the SKU with its guide list; the task completes when caching ends.
    /// </summary>
    public interface IUserGuideCacher
    {
        /// <summary>
        /// Cache the user guides for a given SKU.
        /// </summary>
        /// <param name="sku">The SKU.</param>
        /// <param name="userGuides">The user guides.</param>
        Task CacheUserGuidesAsync(string sku, List<ProductDetailsUserGuide> userGuides);
    }
}
