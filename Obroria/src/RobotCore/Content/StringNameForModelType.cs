/*
 * Builds string-resource keys from a StringName member's description and, for most methods, a
 * model type's description, then looks them up through IStringProvider. A per-model key is the
 * base key plus "_" plus the model description. Most methods use the base key alone for IconPet
 * and SmartClean1. The methods differ in how a missing key is handled: a plain lookup, an OrEmpty
 * lookup, or a fallback to a default model's key or the base key.
 */
using System.ComponentModel;

using Obroria.Internationalization;
using Obroria.RobotCore.Content.Models;
using Obroria.Utils;


namespace Obroria.RobotCore.Content

{
    public class StringNameForModelType : IStringNameForModelType
    {
        /// <summary>
        /// The only dependency; every lookup goes through it.
        /// </summary>
        private IStringProvider _stringProvider;

        public StringNameForModelType(IStringProvider stringProvider)
        {
            _stringProvider = stringProvider;
        }

        /// <summary>
        /// Each member's Description is its base resource key. Per-model variants append "_" and
        /// the model description, so a new entry needs its base key and any per-model keys present
        /// in the string resources.
        /// </summary>
        public enum StringName
        {
            [Description("name_robot_title")]
            NameRobotTitle,
            [Description("name_robot_body")]
            NameRobotBody,
            [Description("name_robot_placeholder")]
            NameRobotPlaceholder,
            [Description("connect_to_home_wifi_title")]
            WifiRobotTitle,
            [Description("connection_successful_desc")]
            WifiConnectedSuccessRobotDesc,
            [Description("connecting_to_robot_label")]
            ConnectingToRobot,
            [Description("register_robot_title")]
            RegisterRobotTitle,
            [Description("registration_already_registered_error_title")]
            RegisterRobotErrorTitle,
            [Description("registration_already_registered_error_desc")]
            RegisterRobotErrorBody,
            [Description("general_offline_error_title")]
            GeneralRobotOfflineErrorTitle,
            [Description("general_offline_error_message")]
            GeneralRobotOfflineErrorMessage,
            [Description("connecting_to_durable_title")]
            ConnectingToDurableTitle,
            [Description("device_connection_error_product_already_registered_title")]
            RobotAlreadyRegisteredTitle,
            [Description("device_connection_error_product_already_registered_body")]
            RobotAlreadyRegisteredMessage,
            [Description("device_connection_error_product_not_white_listed_title")]
            RobotNotWhiteListedTitle,
            [Description("device_connection_error_product_not_white_listed_body")]
            RobotNotWhiteListedMessage,
            [Description("firmware_update_needed_desc")]
            RobotFirmwareUpdateNeededDescription,
            [Description("error_updating_robot")]
            ErrorUpdatingRobotDescription,
            [Description("remove_robot_label")]
            RemoveRobotLabel,
            [Description("updating_firmware_desc")]
            RobotFirmwareUpdatingDescription,
            [Description("turn_on_robots_wifi_title")]
            TurnOnRobotWifiTitle,
            [Description("turn_on_robots_wifi_instructions")]
            TurnOnRobotWifiInstructions,
            [Description("ok_flashing")]
            TurnOnRobotWifiButtonText,
            [Description("icon_is_not_flashing")]
            WifiIconNotFlashing,
            [Description("error_removing_robot")]
            RemoveRobotText,
            [Description("factory_reset_body")]
            FactoryResetBodyText,
            [Description("registration_complete_desc")]
            RobotRegistrationCompleteDescription,
            [Description("remove_robot_unpairing_body")]
            RemoveRobotUnpairingBody,
            [Description("fw_error_modal_title")]
            FirmwareErrorTitle,
            [Description("fw_error_modal_body")]
            FirmwareErrorBody,
            [Description("fw_integrity_check_failed_modal_body")]
            FirmwareIntegrityCheckFailedBody,
            [Description("change_wifi_description")]
            ChangeRobotWifiDescription,
            [Description("failed_to_change_durable_name_title")]
            FailedToChangeDurableNameTitle,
            [Description("robot_firmware_rebooting")]
            RobotFirmwareRebooting,
            [Description("pairing_help_title")]
            PairingHelpTitle,
            [Description("pairing_help_body1")]
            PairingHelpBody1,
            [Description("pairing_help_body2")]
            PairingHelpBody2,
            [Description("pairing_help_body3")]
            PairingHelpBody3,
            [Description("finalizing_error_product_failed_to_connect_to_cloud_alert_body")]
            ConnectToCloudBodyError,
            [Description("wifi_permission_title")]
            PairingWifiPermissionTitle,
            [Description("wifi_permission_description")]
            PairingWifiPermissionDescription,
            [Description("power_on")]
            PowerOnTitle,
            [Description("power_on_body")]
            PowerOnDescription,
            [Description("crosswave_filter_info")]
            MultisurfaceFilterInfo,
            [Description("crosswave_brush_info")]
            MultisurfaceBrushInfo,
            [Description("crosswave_formula_info")]
            MultisurfaceFormulaInfo,
            [Description("wet_dry_schedule_disclaimer")]
            WetDryScheduleDisclaimer,
            [Description("app_disconnected_from_mqtt")]
            AppDisconnectedFromMqtt,
            [Description("connecting")]
            Connecting,
            [Description("connecting_error_title")]
            ConnectingErrorTitle,
            [Description("device_connecting_to_mqtt")]
            DeviceConnectingToMqtt,
            [Description("factory_reset_robot_body")]
            FactoryResetRobotBody,
            [Description("general_robot_offline_connecting_message")]
            GeneralRobotOfflineConnectingMessage,
            [Description("not_connected")]
            NotConnected
        }
        /// <summary>
        /// With IconPet, which is the default, or SmartClean1, NameRobotTitle resolves
        /// "name_robot_title". With another model whose description is d, it resolves
        /// "name_robot_title_d". The ?? "" applies only to the unsuffixed branch.
        /// </summary>
        public string GetProductSpecificTextForModelType(StringName stringName, ModelType modelType = ModelType.IconPet)
        {
            return _stringProvider.GetString(modelType != ModelType.IconPet && !(modelType == ModelType.SmartClean1) ? stringName.GetDescription() + "_" + modelType.GetDescription() : stringName.GetDescription() ?? "");
        }

        /// <summary>
        /// Returns the key that GetProductSpecificTextForModelType would look up, without looking
        /// it up; there is no default model here.
        /// </summary>
        public string GetTokenForModelType(StringName stringName, ModelType modelType)
        {
            return modelType != ModelType.IconPet && !(modelType == ModelType.SmartClean1) ? stringName.GetDescription() + "_" + modelType.GetDescription() : stringName.GetDescription() ?? "";
        }
        /// <summary>
        /// Same key rule as GetProductSpecificTextForModelType, but resolved through the provider's
        /// OrEmpty lookup.
        /// </summary>
        public string GetProductSpecificTextForModelTypeOrEmpty(StringName stringName, ModelType modelType = ModelType.IconPet)
        {
            return _stringProvider.GetStringOrEmpty(modelType != ModelType.IconPet && !(modelType == ModelType.SmartClean1) ? stringName.GetDescription() + "_" + modelType.GetDescription() : stringName.GetDescription() ?? "");
        }
        /// <summary>
        /// Always appends the suffix, even for IconPet and SmartClean1. If the modelType key yields
        /// null or empty text, the defaultModelType key is tried; for example "power_on_a" is tried
        /// first, then "power_on_b".
        /// </summary>
        public string GetProductSpecificTextForModelTypeOrDefaultModelType(StringName stringName, ModelType modelType, ModelType defaultModelType)
        {
            var text = _stringProvider.GetStringOrEmpty(stringName.GetDescription() + "_" + modelType.GetDescription());
            return string.IsNullOrEmpty(text) ? _stringProvider.GetStringOrEmpty(stringName.GetDescription() + "_" + defaultModelType.GetDescription()) : text;
        }
        /// <summary>
        /// For models other than CrossWave3, every "crosswave" in the key is replaced with the
        /// model description, so "crosswave_filter_info" becomes d + "_filter_info". The
        /// replacement is case-sensitive, and keys without "crosswave" pass unchanged.
        /// </summary>
        public string GetMultisurfaceProductSpecificTextForModelType(StringName stringName, ModelType modelType)
        {
            return _stringProvider.GetString(modelType == ModelType.CrossWave3 ? stringName.GetDescription() ?? "" : stringName.GetDescription().Replace("crosswave", modelType.GetDescription()) ?? "");
        }
        /// <summary>
        /// Tries the suffixed key first and falls back to the bare base key when that yields null
        /// or empty text.
        /// </summary>
        public string GetProductSpecificTextForModelTypeOrDefaultString(StringName stringName, ModelType modelType)
        {
            var text = _stringProvider.GetStringOrEmpty(stringName.GetDescription() + "_" + modelType.GetDescription());
            return string.IsNullOrEmpty(text) ? _stringProvider.GetStringOrEmpty(stringName.GetDescription() ?? "") : text;
        }
    }
}
