/*
 * Flattens a dictionary of alert type to dismissed flag into a list of persistence records, one
 * per entry.
 */
using System.Collections.Generic;
using System.Linq;
using AutoMapper;
using Obroria.Persistence.RealmModels;
using Obroria.RobotCore.Content.Models;

namespace Obroria.Utils.ValueConverters
{
    #region Alert Preferences

    public class AlertPreferencesToRealmAlertPreferencesConverter: IValueConverter<Dictionary<DeviceAlertType, bool>, IList<RealmAlertPreferences>>
    {
        public IList<RealmAlertPreferences> Convert(Dictionary<DeviceAlertType, bool> sourceMember, ResolutionContext context)
        {
            // Each key is stored by its enum name and each value as IsDismissed. A null dictionary
            // makes Select throw ArgumentNullException.
            return sourceMember.Select(kvp => new RealmAlertPreferences { AlertType = kvp.Key.ToString(), IsDismissed = kvp.Value }).ToList();
        }
    }
    #endregion Alert Preferences
}
