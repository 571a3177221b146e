/*
 * Local cache of product detail responses that can be read as an array, saved or cleared, with
 * bool results for writes.
 */
using Obroria.RobotCore.Api.Client.Models;

namespace Obroria.RobotCore.Products
{
    public interface IProductCacheRepository
    {
        GetProductDetailsResponse[] GetProductDetailsResponse();

        bool SaveProductDetailsResponse(GetProductDetailsResponse[] productDetailsResponse);

        bool RemoveAllProductInformation();
    }
}
