/*
 * Answers on/off questions about named features from a list of flags that is stored in a local
 * cache and refreshed from the cloud. The constructor starts a cache load without awaiting it, so
 * until that load finishes the list may still be empty. It also re-fetches the flags each time the
 * app comes to the foreground. Each GetStatus overload narrows the flags by more fields. Retrieve
 * and SetCachedFeatureStatus write the whole list back under the "FeatureFlags" key, and
 * GetFeatureStatusFromCache reads it from there. Dispose ends the foreground subscription.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Obroria.Utils;
using Obroria.RobotCore;
using Obroria.RobotCore.Api;
using static StructuredLogging.StructuredLogger;
using System.Reactive;       
using Obroria.RobotCore.SpotClean;
using Obroria.Cache;
using Obroria.Status.Models;
using Obroria.Models;

namespace Obroria.Status
{
    public class FeatureStatusService : IFeatureStatusService,IDisposable
    {
        readonly ICache _cache;
        readonly IObroriaApi _obroriaApi;
        readonly IAppConfiguration _appConfig;
        private IDisposable _onEnter;
        /// <summary>
        /// Shared by every lookup; the setter swaps in a new list rather than changing this one,
        /// except when SetCachedFeatureStatus changes flags in place.
        /// </summary>
        private List<FeatureStatusFlag> _features = new List<FeatureStatusFlag>();
        public List<FeatureStatusFlag> Features
        {
            get { return _features; }
            // A null assignment becomes an empty list, so lookups never need a null check.
            set { _features = value ?? new List<FeatureStatusFlag> { }; }
        }

        public FeatureStatusService(ICache cache, IObroriaApi obroriaApi, IAppConfiguration appConfiguration, IForegroundBackgroundMonitor foregroundBackgroundMonitor)
        {
            _obroriaApi = obroriaApi;
            _cache = cache;
            _appConfig = appConfiguration;
            GetFeatureStatusFromCache();
            // Retrieve is started but not awaited, so a refresh may still be running while lookups
            // read the older list.
            _onEnter = foregroundBackgroundMonitor.EnterForeground().Subscribe(unit => 
            {
                Retrieve();
            });
        }

        /// <summary>
        /// True only when at least one flag has this feature name and every such flag is on,
        /// whatever its sku or region; for example, flags on and off for "X" give false.
        /// </summary>
        public bool GetStatus(string feature)
        {
            var matchingFeatures = Features.Where(f => f.Feature == feature).ToArray();

            Debug($"Getting feature status for {feature} matched {matchingFeatures.Length} flags: {RecordUtil.ToString(matchingFeatures)}");

            if (!matchingFeatures.Any())
            {
                return false;
            }

            // If one of the configured flags for this env is false then don't return true for that feature
            return matchingFeatures.All(f => f.Status);
        }

        public bool GetStatus(string feature, string sku)
        {
            // A null or empty sku gives false before any flag is read.
            if (string.IsNullOrEmpty(sku))
            {
                return false;
            }

            var matchingFeatures = Features.Where(f => f.Feature == feature && f.Sku == sku).ToArray();

            Debug($"Getting feature status for {feature} (sku: {sku}) matched {matchingFeatures.Length} flags: {RecordUtil.ToString(matchingFeatures)}");

            if (!matchingFeatures.Any())
            {
                return false;
            }

            // If one of the configured flags for this env is false then don't return true for that feature
            return matchingFeatures.All(f => f.Status);
        }

        public bool GetStatus(string feature, string sku, string region)
        {
            if (string.IsNullOrEmpty(sku))
            {
                return false;
            }

            // Region is compared with ==, so a null region matches only flags whose Region is also
            // null.
            var matchingFeatures = Features.Where(f => f.Feature == feature && f.Sku == sku && f.Region == region).ToArray();

            Debug($"Getting feature status for {feature} (sku: {sku}, region: {region}) matched {matchingFeatures.Length} flags: {RecordUtil.ToString(matchingFeatures)}");

            if (!matchingFeatures.Any())
            {
                return false;
            }

            // If one of the configured flags for this env is false then don't return true for that feature
            return matchingFeatures.All(f => f.Status);
        }

        public async Task Retrieve()
        {
            try
            {
                Debug("Retrieving Feature Flags");
               
                // A null result leaves the current list and cache as they are; any exception is
                // swallowed, so a failed fetch keeps the last known flags.
                var cloudList = await _obroriaApi.GetFeatureFlagStatusResult(_appConfig.GetAppSpec());
                if (cloudList != null)
                {
                    Features = cloudList;
                    await _cache.InsertObjectAsync("FeatureFlags", Features);
                }
            }
            catch
            {

            }
        }

        public async Task GetFeatureStatusFromCache()
        {
            try
            {
                // The factory gives null when nothing is cached, and null keeps the current list
                // instead of clearing it.
                var cachedFeatures =await _cache.GetObjectAsync<List<FeatureStatusFlag>>("FeatureFlags", () => default(List<FeatureStatusFlag>));
                if (cachedFeatures != null) Features = cachedFeatures;
            }
            catch
            {
            }
        }

        public async Task SetCachedFeatureStatus(string feature, bool status)
        {
            try
            {
                // Changes every flag with this name across all skus and regions. If none match,
                // nothing is added and GetStatus still returns false.
                var matchingFeatures = Features.Where(f => f.Feature == feature).ToArray();
                foreach (FeatureStatusFlag item in matchingFeatures)
                {
                    Debug("Setting the status of Feature: " + feature + " : " + status);
                    item.Status = status; 
                }
               
                // Saves the changed list so the override lasts across restarts, until the next
                // Retrieve replaces it.
                await _cache.InsertObjectAsync("FeatureFlags", Features);
            }
            catch
            {
            }
        }
        #region IDisposable Support

        private bool _disposedValue = false;

        protected virtual void Dispose(bool disposing)
        {
            // The guard makes repeated Dispose calls harmless.
            if (!_disposedValue)
            {
                if (disposing)
                {
                    _onEnter?.Dispose();
                    _onEnter = null;
                }
                _disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
