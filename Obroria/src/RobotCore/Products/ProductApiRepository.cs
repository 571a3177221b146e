/*
 * Wraps two product queries on the API client so that callers get null instead of an exception.
 * Each method awaits the client, logs any exception through StructuredLogger and returns its local
 * variable, which is still null when the call threw.
 */
using System.Threading.Tasks;
using Obroria.Internationalization;
using Obroria.RobotCore.Api.Client;
using Obroria.RobotCore.Api.Client.Models;
using System;
using System.Collections.Generic;
using Obroria.RobotCore.Api;
using StructuredLogging;

namespace Obroria.RobotCore.Products
{
    public class ProductApiRepository : IProductApiRepository
    {
        private readonly IObroriaApiClient _obroriaApi;

        public ProductApiRepository(IObroriaApiClient obroriaApi)
        {
            _obroriaApi = obroriaApi;
        }

        public async Task<Dictionary<string, PairingProduct>> GetAvailableProductsForPairing(string region)
        {
            // Stays null if the awaited call throws, so callers cannot tell a failed request from
            // a null reply and must check for null.
            Dictionary<string, PairingProduct> result = null;
            try
            {
                result = await _obroriaApi.GetProductsForPairing(region);
            }
            catch (Exception e)
            {
                StructuredLogger.Error($"Unable to retrieve pairing products: {e}");
            }
            return result;
        }

        public async Task<GetProductDetailsResponse[]> GetProductContent(string region, string language)
        {
            // As with the pairing query, null here means the client threw or returned null, and
            // the error has already been logged.
            GetProductDetailsResponse[] response = null;
            try
            {
                response = await _obroriaApi.GetProductContent(region, language);
            }
            catch (Exception ex)
            {
                StructuredLogger.Error($"Error getting product details: {ex}");
            }

            return response;
        }
    }
}
