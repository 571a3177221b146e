/*
 * Flattens a usage dictionary keyed by usage type into a list of persistence records. Each key
 * becomes UsageType, and the value's current, maximum, percent and units are copied field by
 * field.
 */
using System.Collections.Generic;
using System.Linq;
using AutoMapper;
using Obroria.Persistence.RealmModels;
using Obroria.RobotCore.Content.Models;
using Obroria.RobotCore.Models;

namespace Obroria.Utils.ValueConverters
{
    #region Device Usage
    public class DeviceUsageToRealmDeviceUsageConverter: IValueConverter<Dictionary<string, DeviceUsage>, IList<RealmDeviceUsage>>
    {
        public IList<RealmDeviceUsage> Convert(Dictionary<string, DeviceUsage> sourceMember, ResolutionContext context)
        {
            // A missing dictionary yields an empty list rather than null or an exception.
            if (sourceMember == null)
            {
                return new List<RealmDeviceUsage>();
            }

            // Each dictionary value must be non-null, since its fields are read directly.
            return sourceMember.Select(
                kvp => new RealmDeviceUsage
                {
                    UsageType = kvp.Key,
                    Current = kvp.Value.Current,
                    Maximum = kvp.Value.Maximum,
                    Percent = kvp.Value.Percent,
                    Units = kvp.Value.Units
                }
            ).ToList();
        }
    }

    #endregion Device Usage
}
