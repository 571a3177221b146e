/*
 * Caches product detail responses in a local store through the cache service, treating the whole
 * set as stale five days after it was saved. Saving wipes the previous set and stamps each item
 * with the current UTC time. Reading returns null once that stamp is too old, so callers fetch and
 * save again.
 */
using Obroria.Persistence;
using Obroria.Persistence.RealmModels;
using Obroria.RobotCore.Api.Client.Models;
using StructuredLogging;
using System;
using System.Linq;

namespace Obroria.RobotCore.Products
{
    public class ProductCacheRepository : IProductCacheRepository
    {
        private readonly ICacheService _cacheService;

        public ProductCacheRepository(ICacheService cacheService)
        {
            _cacheService = cacheService;
        }

        /// <summary>
        /// Lifetime of a saved set, counted from the time stamped on each item at save.
        /// </summary>
        static readonly TimeSpan CacheExpiryTime = TimeSpan.FromDays(5);

        public GetProductDetailsResponse[] GetProductDetailsResponse()
        {
            var productDetailsModel =
                _cacheService.GetAll<RealmGetProductDetailsResponse, GetProductDetailsResponse>();

            if (productDetailsModel != null && productDetailsModel.Any())
            {
                // Only the first item's stamp is checked; a save gives every item it writes the
                // time of that save. Saved at day 0 and read at day 6: 0 + 5 < 6, so null is
                // returned.
                var expiryDate = productDetailsModel.ElementAt(0).CacheExpiryDate;
                if ((expiryDate.Add(CacheExpiryTime) < DateTimeOffset.UtcNow && productDetailsModel.Count() != 0) || productDetailsModel == null)
                {
                    StructuredLogger.Debug("Product details cache expired..");
                    return null;
                }
            }
            return productDetailsModel?.ToArray();
        }

        public bool SaveProductDetailsResponse(GetProductDetailsResponse[] productDetailsResponse)
        {
            // Cleared first so only this set remains; a null array throws after the clear.
            _cacheService.RemoveAll<RealmGetProductDetailsResponse>();
            foreach (var product in productDetailsResponse)
            {
                product.CacheExpiryDate = DateTimeOffset.UtcNow;
                _cacheService.Save<RealmGetProductDetailsResponse, GetProductDetailsResponse>(product);
            }
            return true;
        }

        public bool RemoveAllProductInformation()
        {
            return _cacheService.RemoveAll<RealmGetProductDetailsResponse>();
        }
    }
}
