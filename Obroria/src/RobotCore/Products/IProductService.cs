/*
 * Product catalogue contract in which pairing products and product details are available both as
 * async fetches and as observables. It also maps a model number or ModelType to a product type,
 * base model number or default name, and returns locally stored URLs by region and URL type.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Obroria.RobotCore.Api.Client.Models;
using Obroria.RobotCore.Content.Models;

namespace Obroria.RobotCore.Products
{
    public interface IProductService
    {
        Task<Dictionary<string, PairingProduct>> GetProductsAvailableForPairing();

        /// <summary>
        /// forceRefresh defaults to false.
        /// </summary>
        Task<Dictionary<string, ProductDetails>> GetProductDetails(bool forceRefresh = false);

        Task<Dictionary<ModelType, string>> GetProductNamesDictionary();

        ProductType GetProductType(string modelNumber);

        ProductType GetProductType(ModelType modelType);

        ProductType GetProductTypeOrNull(string modelNumber);

        string GetBaseModelNumberOrNull(string modelNumber);

        string GetDefaultName(string modelNumber);

        string GetDefaultName(ModelType modelType);

        /// <summary>
        /// sku is optional and defaults to an empty string.
        /// </summary>
        string GetObroriaLocallyStoredUrl(string region, UrlType urlType, string sku = "");
        
        IObservable<Dictionary<string, PairingProduct>> ProductsAvailableForPairingObservable { get; }

        IObservable<Dictionary<string, ProductDetails>> ProductDetails { get; }

        void ClearProductDetails();
    }
}
