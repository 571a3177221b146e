/*
 * Rebuilds the alert type to dismissed flag dictionary from stored records.
 */
using System.Collections.Generic;
using System.Linq;
using AutoMapper;
using Obroria.Persistence.RealmModels;
using Obroria.RobotCore.Content.Models;

namespace Obroria.Utils.ValueConverters
{
    #region Alert Preferences

    public class RealmAlertPreferencesToAlertPreferencesConverter: IValueConverter<IList<RealmAlertPreferences>, Dictionary<DeviceAlertType, bool>>
    {
        public Dictionary<DeviceAlertType, bool> Convert(IList<RealmAlertPreferences> sourceMember, ResolutionContext context)
        {
            // Alert type strings are parsed with FilterCritical as the default. Two records
            // resolving to the same type make ToDictionary throw ArgumentException.
            return sourceMember.ToDictionary(item => EnumUtils<DeviceAlertType>.ConvertToEnum(item.AlertType, DeviceAlertType.FilterCritical), item => item.IsDismissed);
        }
    }
    #endregion Alert Preferences
}
