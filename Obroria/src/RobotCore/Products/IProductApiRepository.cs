/*
 * Fetches from the API the products available for pairing in a region, as a string-keyed
 * dictionary, and product content for a region and language.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Obroria.RobotCore.Api.Client.Models;

namespace Obroria.RobotCore.Products
{
    public interface IProductApiRepository
    {
        Task<Dictionary<string, PairingProduct>> GetAvailableProductsForPairing(string region);

        Task<GetProductDetailsResponse[]> GetProductContent(string region, string language);
    }
}
