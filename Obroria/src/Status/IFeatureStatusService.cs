/*
 * Contract for feature flags: a list of FeatureStatusFlag, true or false lookups by feature name
 * that can be narrowed by SKU and by region, and asynchronous retrieval, cache loading and cache
 * writes.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Obroria.Status.Models;

namespace Obroria.Status
{
    public interface IFeatureStatusService
    {
        List<FeatureStatusFlag> Features { get; }
        bool GetStatus(string feature);
        bool GetStatus(string feature, string sku);
        bool GetStatus(string feature, string sku, string region);
        Task Retrieve();
        Task GetFeatureStatusFromCache();
        Task SetCachedFeatureStatus(string feature, bool status);
    }
}
