/*
 * Actions for the product control screens: schedules, filter and schedule alerts, health reset,
 * durable and fan settings, and the review prompt. Most are immutable, with every value fixed by
 * the constructor. AddSchedule and EditSchedule differ: their ProductFamily is set after
 * construction. UpdateDeviceSchedule nests the two types that make up its request body.
 * EditScheduleMapAreaPage bundles a schedule with the map data its area page needs.
 */
using Obroria.RobotCore.Content.Models;
using Obroria.RobotCore.Models;
using System.Collections.Generic;

namespace Obroria.Redux.Actions.ProductControl
{
    public class AddSchedule : ReduxAction
    {
        public AddSchedule(string thingName)
        {
            ThingName = thingName;
        }

        public string ThingName { get; }

        /// <summary>
        /// The constructor does not set this, so it holds the enum's default until a caller assigns
        /// it after creating the action. That makes this action mutable, and a value assigned after
        /// dispatch is visible to anyone already holding the instance.
        /// </summary>
        public ProductFamily ProductFamily { get; set; }
    }

    public class CloseFilterModal : ReduxAction
    {
    }

    public class CloseScheduleAlert : ReduxAction
    {
    }

    public class Connected : ReduxAction
    {
    }

    /// <summary>
    /// This action names its device property ThingId, while EditSchedule and
    /// ShowConfirmScheduleDeletion use ThingName. Code that builds this action from one of those
    /// must map the value across by hand.
    /// </summary>
    public class DeleteSchedule : ReduxAction
    {
        public DeleteSchedule(string thingId, string scheduleId)
        {
            ThingId = thingId;
            ScheduleId = scheduleId;
        }

        public string ThingId { get; }

        public string ScheduleId { get; }
    }

    public class EditSchedule : ReduxAction
    {
        public EditSchedule(string thingName, string scheduleId)
        {
            ThingName = thingName;
            ScheduleId = scheduleId;
        }

        public string ThingName { get; }

        public string ScheduleId { get; }

        /// <summary>
        /// As in AddSchedule, ProductFamily is settable and is left at its default by the
        /// constructor.
        /// </summary>
        public ProductFamily ProductFamily { get; set; }
    }

    public class ResetHealthTimerSucceeded : ReduxAction
    {
    }

    public class ScheduleDeletionComplete : ReduxAction
    {
    }

    public class ShowAirCareFanSettings : ReduxAction
    {
        public ShowAirCareFanSettings(string thingName, AirFanPowerLevel fanPowerLevel)
        {
            ThingName = thingName;
            FanPowerLevel = fanPowerLevel;
        }

        public string ThingName { get; }

        public AirFanPowerLevel FanPowerLevel { get; }
    }

    public class ShowConfirmScheduleDeletion : ReduxAction
    {
        public ShowConfirmScheduleDeletion(string thingName, string scheduleId)
        {
            ThingName = thingName;
            ScheduleId = scheduleId;
        }

        public string ThingName { get; }

        public string ScheduleId { get; }
    }

    public class ShowDurableSettings : ReduxAction
    {
        public ShowDurableSettings(string thingName)
        {
            ThingName = thingName;
        }

        public string ThingName { get; }
    }

    public class ShowFilterModal : ReduxAction
    {
        public ShowFilterModal(ModelType modelType)
        {
            ModelType = modelType;
        }

        public ModelType ModelType { get; }
    }

    public class ShowResetHealthPage : ReduxAction
    {
    }

    public class ShowScheduleAlert : ReduxAction
    {
    }

    /// <summary>
    /// Pairs the request body with the thing name it belongs to. The body object is stored by
    /// reference, so changes made to it after construction show through Update.
    /// </summary>
    public class UpdateDeviceSchedule : ReduxAction
    {
        public UpdateDeviceSchedule(ScheduleUpdate update, string thingName)
        {
            Update = update;
            ThingName = thingName;
        }

        public ScheduleUpdate Update { get; }

        public string ThingName { get; }

        /// <summary>
        /// The body sent to the device: the whole schedule dictionary under userConfig.
        /// </summary>
        public class ScheduleUpdate
        {
            /// <summary>
            /// The lowercase property names matter: a serializer that writes property names as they
            /// stand emits the keys userConfig and schedule. Renaming these properties to C# style
            /// would change those keys unless a naming policy is added.
            /// </summary>
            public ScheduleToUpdate userConfig { get; set; }
        }

        public class ScheduleToUpdate
        {
            /// <summary>
            /// Keyed by string, with a RecurringCleaning as each value. Both an empty dictionary
            /// and null can be represented, and either is passed on unchanged.
            /// </summary>
            public Dictionary<string, RecurringCleaning> schedule { get; set; }
        }
    }

    /// <summary>
    /// Opens the schedule's area choice on the map, named after the page it opens.
    /// </summary>
    public class EditScheduleMapAreaPage : ReduxAction
    {
        /// <summary>
        /// The map types are written with full names on purpose. Inside
        /// Obroria.Redux.Actions.ProductControl, a bare Mapping would bind to the sibling namespace
        /// Obroria.Redux.Actions.ProductControl.Mapping, not to Obroria.RobotCore.Models.Mapping.
        /// </summary>
        public EditScheduleMapAreaPage(Obroria.RobotCore.Models.Mapping.MapUpdateData mapUpdateData, Obroria.RobotCore.Models.Mapping.MapLocationData dockLocationData,
            Obroria.RobotCore.Models.Mapping.MapLocationData robotLocationData, Obroria.RobotCore.Models.Mapping.MapAreaListData areaListData,
            RecurringCleaning schedule, string scheduleId, ModelType modelType)
        {
            MapUpdateData = mapUpdateData;
            DockLocationData = dockLocationData;
            RobotLocationData = robotLocationData;
            AreaListData = areaListData;
            // The schedule, its id and the model type travel alongside the same four map values
            // that OpenEditPage carries.
            Schedule = schedule;
            ScheduleId = scheduleId;
            ModelType = modelType;
        }

        public Obroria.RobotCore.Models.Mapping.MapUpdateData MapUpdateData { get; }

        public Obroria.RobotCore.Models.Mapping.MapLocationData DockLocationData { get; }

        public Obroria.RobotCore.Models.Mapping.MapLocationData RobotLocationData { get; }

        public Obroria.RobotCore.Models.Mapping.MapAreaListData AreaListData { get; }

        public RecurringCleaning Schedule { get; }

        public string ScheduleId { get; }

        public ModelType ModelType { get; }
    }

    public class UserExperienceReviewRequested : ReduxAction
    {
        /// <summary>
        /// The action holds only this flag and names no thing, so it is not tied to a particular
        /// device.
        /// </summary>
        public UserExperienceReviewRequested(bool isPositiveExperience)
        {
            IsPositiveExperience = isPositiveExperience;
        }

        public bool IsPositiveExperience { get; }
    }
}
