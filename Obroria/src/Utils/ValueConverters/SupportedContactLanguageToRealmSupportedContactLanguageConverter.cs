/*
 * Flattens a dictionary of supported contact languages into a list of persistence records, one per
 * entry, copying ISO code, shop link, email, language, phone and working hours.
 */
using System.Collections.Generic;
using System.Linq;
using AutoMapper;
using Obroria.Persistence.RealmModels;
using Obroria.RobotCore.Api.Client.Models;

namespace Obroria.Utils.ValueConverters
{
    #region SupportedContactLanguage
    public class SupportedContactLanguageToRealmSupportedContactLanguageConverter: IValueConverter<Dictionary<string, SupportedContactLanguage>, IList<RealmSupportedContactLanguage>>
    {
        public IList<RealmSupportedContactLanguage> Convert(Dictionary<string, SupportedContactLanguage> sourceMember, ResolutionContext context)
        {
            // Dictionary keys are discarded, so LanguageIso comes only from each value. A null
            // dictionary makes Select throw, and each value must be non-null.
            return sourceMember.Select(
                kvp => new RealmSupportedContactLanguage
                {
                    LanguageIso = kvp.Value.LanguageIso,
                    EcommerceUrl = kvp.Value.EcommerceUrl,
                    Email = kvp.Value.Email,
                    Language = kvp.Value.Language,
                    Phone = kvp.Value.Phone,
                    WorkingHours = kvp.Value.WorkingHours
                }
            ).ToList();
        }
    }
    #endregion SupportedContactLanguage
}
