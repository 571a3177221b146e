/*
 * Holds state for the durable Wi-Fi pairing wizard and persists connection info per thing. Start
 * and GetProductDetails record the pairing type, and Start also records the connection info,
 * before dispatching the matching store action. Connection info is written to and read from the
 * cache under a key built from the thing name, while the home-network error SSID is kept only in
 * memory. Wizard page lists come from an embedded JSON file, selected by base model number and
 * pairing type.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Obroria.Persistence;
using Obroria.RobotCore.Content.Models;
using Obroria.RobotCore.Pairing;
using Obroria.Redux.Actions.PairingWizard;
using Obroria.Redux.Actions.SetUpProductPage;
using Obroria.Utils;
using Newtonsoft.Json;
using StructuredLogging;
using Newtonsoft.Json.Linq;
using Obroria.Ui.Pairing;
using Obroria.Cache;

namespace Obroria.RobotCore.Wizard
{
    public class DurableWizardService : IDurableWizardService
    {
        /// <summary>
        /// Prefix joined to the thing name with an underscore, so thing "abc" gives the key
        /// "DurableWifiConnectionInfoKey_abc".
        /// </summary>
        private static string DURABLE_WIFI_CONNECTION_INFO_KEY_PREFIX =
            "DurableWifiConnectionInfoKey";

        private readonly VeldeNex.IAppStore _store;

        private readonly ICache _cache;
        private readonly IEmbeddedResourceService _embeddedResourceService;

        public DurableWifiConnectionInfo DurableInfo { get; private set; }
        public PairingType PairingType { get; private set; }

        private string HomeNetworkErrorSsid { get; set; }
        public ModelType SelectedModelType { get; set; }

        public DurableWizardService(VeldeNex.IAppStore store,
            ICache cache,
            IEmbeddedResourceService embeddedResourceService)
        {
            _store = store;
            _cache = cache;
            _embeddedResourceService = embeddedResourceService;
        }

        public void Start(PairingType pairingType, DurableWifiConnectionInfo durableInfo)
        {
            DurableInfo = durableInfo;
            PairingType = pairingType;
            // Both properties are assigned before this dispatch, so code reacting to Start can
            // read the new DurableInfo and PairingType.
            _store.Dispatch(new Start());
        }


        public async Task SaveDurableConnectionInfo(string thingName, DurableWifiConnectionInfo durableInfo)
        {
            var key = GetCacheKeyForThing(thingName);
            await _cache.InsertObjectAsync(key, durableInfo);
        }

        public void SetHomeNetworkErrorSsid(string ssid)
        {
            HomeNetworkErrorSsid = ssid;
        }

        public string GetHomeNetworkErrorSsid()
        {
            return HomeNetworkErrorSsid;
        }

        public async Task<DurableWifiConnectionInfo> GetDurableConnectionInfo(string thingName)
        {
            var key = GetCacheKeyForThing(thingName);
            // Uses the same key format as SaveDurableConnectionInfo, so the thing name must match
            // exactly to find the saved info.
            var durableInfo = await _cache.GetObjectAsync<DurableWifiConnectionInfo>(key, () => null);
            return durableInfo;
        }

        public void GetProductDetails(PairingType pairingType)
        {
            PairingType = pairingType;
            _store.Dispatch(new GetProductDetails());
        }

        private string GetCacheKeyForThing(string thingName)
        {
            return $"{DURABLE_WIFI_CONNECTION_INFO_KEY_PREFIX}_{thingName}";
        }

        public List<WizardPage> GetWizardPages(PairingType pairingType, string baseModelNumber)
        {
            // The embedded JSON is read and deserialized on every call; nothing is kept between
            // calls.
            var body = _embeddedResourceService.GetObroriaEmbeddedResourceString("wizard-content.json");
            var content = JsonConvert.DeserializeObject<WizardContent>(body);

            // Picks the first route whose baseSku equals the model number and whose raw type,
            // converted with PairingType.Unknown passed as the fallback, equals the requested
            // pairing type. With no match the method returns null rather than an empty list.
            var wizardRoute = content.Routes.FirstOrDefault(route =>
                route.BaseModelNumber.Equals(baseModelNumber)
                && EnumUtils<PairingType>.ConvertToEnum(route.Type, PairingType.Unknown) == pairingType);

            return wizardRoute?.Pages;
        }
    }

    public interface IDurableWizardService
    {
        DurableWifiConnectionInfo DurableInfo { get; }

        PairingType PairingType { get; }
        void Start(PairingType pairingType, DurableWifiConnectionInfo durableInfo);

        Task SaveDurableConnectionInfo(string thingName, DurableWifiConnectionInfo durableInfo);

        void SetHomeNetworkErrorSsid(string ssid);

        string GetHomeNetworkErrorSsid();

        Task<DurableWifiConnectionInfo> GetDurableConnectionInfo(string thingName);

        void GetProductDetails(PairingType pairingType);

        ModelType SelectedModelType { get; set; }

        List<WizardPage> GetWizardPages(PairingType pairingType, string baseModelNumber);
    }

    public class WizardContent
    {
        [JsonProperty("routes")]
        public List<WizardRoute> Routes { get; set; }
    }

    /// <summary>
    /// One entry per base model and pairing type; Type stays raw JSON so it is converted to
    /// PairingType only at lookup time.
    /// </summary>
    public class WizardRoute
    {
        [JsonProperty("baseSku")]
        public string BaseModelNumber { get; set; }

        [JsonProperty("type")]
        public JRaw Type { get; set; }

        [JsonProperty("pages")]
        public List<WizardPage> Pages { get; set; }
    }
    public class WizardPage
    {
        [JsonProperty("page")]
        public string PageKey { get; set; }
    }
}
