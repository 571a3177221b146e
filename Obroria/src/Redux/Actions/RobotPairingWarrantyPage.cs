/*
 * Warranty step actions during robot pairing. RegisterRobotSelected registers the robot with its
 * model, serial, thing name, purchase date and purchase place. SkipRobotRegistrationSelected skips
 * registration for a thing and model.
 */
using Obroria.RobotCore.Content.Models;
using System;

namespace Obroria.Redux.Actions.RobotPairingWarrantyPage
{
    public class RegisterRobotSelected : ReduxAction
    {
        /// <summary>
        /// DatePurchased is a non-nullable DateTime, so an unknown date cannot arrive as null; it
        /// arrives as whatever value the caller chose. ShowSuccessModal leaves it to the caller
        /// whether success is shown.
        /// </summary>
        public RegisterRobotSelected(string modelNumber, string serialNumber, string thingName, DateTime datePurchased, string purchaseLocation, ModelType modelType, bool showSuccessModal)
        {
            ModelNumber = modelNumber;
            SerialNumber = serialNumber;
            ThingName = thingName;
            DatePurchased = datePurchased;
            PurchaseLocation = purchaseLocation;
            ModelType = modelType;
            ShowSuccessModal = showSuccessModal;
        }

        public string ModelNumber { get; }

        public string SerialNumber { get; }

        public string ThingName { get; }

        public DateTime DatePurchased { get; }

        public string PurchaseLocation { get; }

        public ModelType ModelType { get; }

        public bool ShowSuccessModal { get; }
    }

    public class SkipRobotRegistrationSelected : ReduxAction
    {
        /// <summary>
        /// The model number is named RobotModelNumber here but ModelNumber in
        /// RegisterRobotSelected.
        /// </summary>
        public SkipRobotRegistrationSelected(string thingName, string robotModelNumber)
        {
            ThingName = thingName;
            RobotModelNumber = robotModelNumber;
        }

        public string ThingName { get; }

        public string RobotModelNumber { get; }
    }
}
