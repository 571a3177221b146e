/*
 * Supplies the device culture to shared code and caches it as a SelectedCultureInfo built from the
 * current culture name. Both getters rebuild the cache when it is missing or not flagged as
 * initialized. The rebuild runs under a static lock shared by all instances.
 */
using System;
using System.Linq;
using Obroria.Internationalization;
using Obroria.Internationalization.Models;
using Obroria.Model;

namespace Obroria.Droid.Internationalization
{
    public class CultureService : BaseCultureService
    {
        private static object _cultureInfoInitLock = new Object();

        public override string GetDeviceCountry()
        {
            return System.Globalization.RegionInfo.CurrentRegion.TwoLetterISORegionName;
        }

		public override System.Globalization.CultureInfo GetCultureInfo()
		{
			if (_selectedCultureInfo == null || !_selectedCultureInfo.Initialized)
			{
				Initialize();
			}

			return _selectedCultureInfo?.CultureInfo;
		}

		public override SelectedCultureInfo GetSelectedCultureInfo()
		{
			if (_selectedCultureInfo == null || !_selectedCultureInfo.Initialized)
			{
				Initialize();
			}

			return _selectedCultureInfo;
		}

		private void Initialize()
		{
			lock (_cultureInfoInitLock)
			{
				var currentCulture = System.Globalization.CultureInfo.CurrentCulture.Name;
				_selectedCultureInfo = new SelectedCultureInfo
				{
					CountryCode = currentCulture.Split('-').Skip(1).FirstOrDefault(p => p.Length == 2 || p.Length == 3) ?? GetDeviceCountry(),
					LanguageCode = currentCulture.Split('-').ElementAt(0),
					CultureInfo = System.Globalization.CultureInfo.CurrentCulture,
				};

				// Set only after the object is fully built, so a reader never treats a partly
				// filled cache as ready.
				_selectedCultureInfo.Initialized = true;
			}
		}
	}
}
