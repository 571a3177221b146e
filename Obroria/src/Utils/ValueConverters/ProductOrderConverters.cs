/*
 * Builds the per-product-family card preferences, holding sort order and visibility, from either
 * raw API data or stored records. In both, family names are parsed with CrossWave as the default.
 */
using System.Collections.Generic;
using System.Linq;
using AutoMapper;
using Obroria.Persistence.RealmModels;
using Obroria.RobotCore.Content.Models;
using Obroria.Ui.Account;
using Obroria.Ui.Models;

namespace Obroria.Utils.ValueConverters
{
    #region Product Order

    public class RawProductCardOrderToProductCardOrderConverter : IValueConverter<Dictionary<string, ProductSummaryCardRaw>, Dictionary<ProductFamily, CardPreference>>
    {
        public Dictionary<ProductFamily, CardPreference> Convert(
            Dictionary<string, ProductSummaryCardRaw> sourceMember,
            ResolutionContext context
        )
        {
            // A null or empty raw dictionary yields the default preferences from UserData instead
            // of an empty map.
            if (sourceMember == null || !sourceMember.Any())
            {
                return UserData.DefaultProductSummaryCardPreferences();
            }
            var prefs = new Dictionary<ProductFamily, CardPreference>();
            foreach (var pair in sourceMember)
            {
                var family = EnumUtils<ProductFamily>.ConvertToEnum(pair.Key, ProductFamily.CrossWave);
                // When two keys resolve to the same family, the entry enumerated first is kept and
                // later ones are skipped. This avoids the exception a plain add would throw.
                if (!prefs.ContainsKey(family))
                {
                    var pref = new CardPreference(pair.Value.SortOrder, pair.Value.IsVisible);
                    prefs[family] = pref;
                }
            }
            return prefs;
        }
    }

    public class RealmSummaryCardToSummaryCardConverter : IValueConverter<IList<RealmCardPreference>, Dictionary<ProductFamily, CardPreference>>
    {
        public Dictionary<ProductFamily, CardPreference> Convert(IList<RealmCardPreference> sourceMember, ResolutionContext context)
        {
            // Unlike the raw converter, ToDictionary throws ArgumentException if two records
            // resolve to the same family. A null list throws ArgumentNullException.
            return sourceMember.ToDictionary(
                item => EnumUtils<ProductFamily>.ConvertToEnum(item.ProductFamily, ProductFamily.CrossWave),
                item => new CardPreference(item.SortOrder, item.IsVisible)
            );
        }
    }

    #endregion Product Order
}
