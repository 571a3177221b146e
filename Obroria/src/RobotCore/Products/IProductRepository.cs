/*
 * Provides product details and pairing products as string-keyed dictionaries; only pairing
 * products have a save method here.
 */
using System.Collections.Generic;
using Obroria.RobotCore.Api.Client.Models;

namespace Obroria.RobotCore.Products
{
    public interface IProductRepository
    {
        Dictionary<string, ProductDetails> GetProductDetails();

        Dictionary<string, PairingProduct> GetAvailableProductsForPairing();

        bool SaveAvailableProductsForPairing(Dictionary<string, PairingProduct> productsForPairing);
    }
}
