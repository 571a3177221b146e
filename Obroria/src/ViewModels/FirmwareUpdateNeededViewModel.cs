/*
 * Shows the firmware-update-needed prompt for the device in the durable wizard session and turns
 * the user's choice into store actions. The model type is read once in the constructor and selects
 * the product-specific illustration and description, so both stay fixed for the life of the view
 * model. Updating dispatches FirmwareUpdateSelected. Closing the modal and cancelling both
 * dispatch FirmwareUpdateCanceled and record the same cancelled-connection analytics event.
 */
using System.Reactive;
using Obroria.VeldeNex;
using Obroria.Redux.Actions.FirmwareUpdateNeededPage;
using Obroria.RobotCore;
using Obroria.RobotCore.Content;
using Obroria.RobotCore.Content.Models;
using Obroria.RobotCore.Wizard;
using ReactiveUI;
using Xamarin.Forms;

namespace Obroria.ViewModels
{
    public class FirmwareUpdateNeededViewModel : ReactiveObject
    {
        private ImageSource _firmwareUpdateNeededImage;
        private string _firmwareUpdateNeededDescription;

        public ReactiveCommand<Unit, Unit> CloseModalCommand;
        public ReactiveCommand<Unit, Unit> UpdateFirmwareCommand;
        public ReactiveCommand<Unit, Unit> CancelFirmwareCommand;

        public ImageSource FirmwareUpdateNeededImage
        {
            get => _firmwareUpdateNeededImage;
            set => this.RaiseAndSetIfChanged(ref _firmwareUpdateNeededImage, value);
        }

        public string FirmwareUpdateNeededDescription
        {
            get => _firmwareUpdateNeededDescription;
            set => this.RaiseAndSetIfChanged(ref _firmwareUpdateNeededDescription, value);
        }

        public FirmwareUpdateNeededViewModel(IAppStore store, IAnalyticsService analyticsService, IImageFileForModelNumber imageFileForModelNumber, IStringNameForModelType stringNameForModelType, IDurableWizardService durableWizardService)
        {
            // Read only here, so a later change to the wizard's product type does not refresh the
            // image or the text.
            var modelType = durableWizardService.DurableInfo.ProductType.ModelType;

            // The other arguments are constants, so only the model type varies the file name
            // chosen here.
            FirmwareUpdateNeededImage = ImageSource.FromFile(imageFileForModelNumber.GetProductSpecificImageFileName(ImageFileForModelNumber.ImageName.IllustrationFirmwareUpdateNeeded, modelType, ModelColor.Unspecified));
            FirmwareUpdateNeededDescription = stringNameForModelType.GetProductSpecificTextForModelType(StringNameForModelType.StringName.RobotFirmwareUpdateNeededDescription, modelType);

            UpdateFirmwareCommand = ReactiveCommand.Create(() =>
            {
                // No analytics event is tracked on this path, unlike the two cancel paths.
                store.Dispatch(new FirmwareUpdateSelected());
            });

            CloseModalCommand = ReactiveCommand.Create(() =>
            {
                // The dispatch comes before the analytics call, and CancelFirmwareCommand repeats
                // this pair exactly.
                store.Dispatch(new FirmwareUpdateCanceled());
                analyticsService.TrackEvent(AnalyticsConstants.Pairing.DeviceConnection, AnalyticsConstants.Pairing.DeviceConnectionCancelled);
            });

            CancelFirmwareCommand = ReactiveCommand.Create(() =>
            {
                store.Dispatch(new FirmwareUpdateCanceled());
                analyticsService.TrackEvent(AnalyticsConstants.Pairing.DeviceConnection, AnalyticsConstants.Pairing.DeviceConnectionCancelled);
            });
        }
    }
}
