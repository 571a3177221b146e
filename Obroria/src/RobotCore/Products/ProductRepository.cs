/*
 * Keeps the products available for pairing as one cached container whose single field holds the
 * whole dictionary as JSON. Saving serializes the dictionary into a new container and hands it to
 * the cache service. Reading fetches the container under a fixed key and deserializes it back,
 * yielding null when nothing is cached or the JSON cannot be parsed.
 */
using System;
using System.Collections.Generic;

using Obroria.Persistence;
using StructuredLogging;
using AutoMapper;
using Obroria.RobotCore.Api.Client.Models;
using Newtonsoft.Json;
using Obroria.Persistence.RealmModels;

namespace Obroria.RobotCore.Products
{
    public class ProductRepository : IProductRepository
    {
        private readonly ICacheService _cacheService;

        public ProductRepository(ICacheService cacheService)
        {
            _cacheService = cacheService;
        }

        public Dictionary<string, ProductDetails> GetProductDetails()
        {
            return null;
        }

        public Dictionary<string, PairingProduct> GetAvailableProductsForPairing()
        {
            // Fixed key used to look up the stored pairing container.
            var productContainer = _cacheService.Get<RealmPairingProductContainer, PairingProductContainer>("PairingProductsCacheKey");

            if (productContainer != null)
            {
                try
                {
                    return JsonConvert.DeserializeObject<Dictionary<string, PairingProduct>>(productContainer.ProductsAvailableJson);
                }
                catch (Exception e)
                {
                    // A parse failure is logged and falls through to the null return, the same
                    // result as a cache miss.
                    StructuredLogger.Error("Unable to deserialize product JSON: " + e.Message);
                }
            }

            return null;
        }

        public bool SaveAvailableProductsForPairing(Dictionary<string, PairingProduct> productsForPairing)
        {
            PairingProductContainer container = new PairingProductContainer();

            //Convert from Core model to Realm model for saving/serialization

            try
            {
                container.ProductsAvailableJson = Newtonsoft.Json.JsonConvert.SerializeObject(productsForPairing);
            }
            catch (Exception e)
            {
                // Returns false before anything is written to the cache.
                StructuredLogger.Error("Unable to convert product pairing dictionary to string: " + e);
                return false;
            }

            _cacheService.Save<RealmPairingProductContainer, PairingProductContainer>(container);

            return true;
        }
    }
}
