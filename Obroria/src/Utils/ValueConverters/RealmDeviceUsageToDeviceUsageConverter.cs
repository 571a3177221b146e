/*
 * Rebuilds the usage dictionary from stored records, keyed by UsageType. It is the reverse
 * direction of the usage-to-record converter.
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

    public class RealmDeviceUsageToDeviceUsageConverter: IValueConverter<IList<RealmDeviceUsage>, Dictionary<string, DeviceUsage>>
    {
        public Dictionary<string, DeviceUsage> Convert(IList<RealmDeviceUsage> sourceMember, ResolutionContext context)
        {
            // There is no null-list guard here. A null UsageType or a duplicate one makes
            // ToDictionary throw.
            return sourceMember.ToDictionary(item => item.UsageType, item => new DeviceUsage
            {
                Current = item.Current,
                Maximum = item.Maximum,
                Percent = item.Percent,
                Units = item.Units
            });
        }
    }

    #endregion Device Usage
}
