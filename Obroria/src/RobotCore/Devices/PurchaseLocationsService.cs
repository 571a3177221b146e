/*
 * Builds the list of purchase location names offered during product registration. It asks the API
 * for stores in the user's country or region, then appends a localized "other" entry, so the
 * returned names always end with that entry.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Obroria.Internationalization;
using Obroria.RobotCore.Api;
using Obroria.RobotCore.Api.Client.Models;
using Obroria.RobotCore.User;
using Obroria.Ui.Models;

namespace Obroria.RobotCore.Devices
{
    public class PurchaseLocationsService : IPurchaseLocationsService
    {
        private readonly IObroriaApi _obroriaApi;
        private readonly IUserService _userService;
        private readonly IStringProvider _stringProvider;

        public PurchaseLocationsService(
            IObroriaApi obroriaApi,
            IUserService userService,
            IStringProvider stringProvider)
        {
            _obroriaApi = obroriaApi;
            _userService = userService;
            _stringProvider = stringProvider;
        }

        public async Task<string[]> GetAvailablePurachaseLocations()
        {
            UserData userData = await _userService.UserData(false);
            PurchaseLocationsResult apiResult =
                await _obroriaApi.GetAvailablePurchaseLocations(userData.CountryIso ?? userData.LanguagePreference.Region);
            // A null result or null Stores falls back to an empty list, leaving the "other" entry
            // as the only name returned.
            IList<PurchaseLocation> storeList= apiResult?.Stores ?? new List<PurchaseLocation>();

            string otherLabel =_stringProvider.GetString("registration_other_purchase_location_label");
            storeList.Add(new PurchaseLocation
            {
                Name = otherLabel,
                Url = string.Empty
            });

            return storeList.Select(s => s.Name).ToArray();
        }
    }
}
