/*
 * Shows the firmware-update success illustration for the wizard's current model type. On Next, it
 * dispatches UpdateFirmwareComplete to the store and then logs the success-page analytics event.
 * The image is chosen once in the constructor from the durable wizard info.
 */
using System.Reactive;
using Obroria.VeldeNex;
using Obroria.Redux.Actions.FirmwarePage;
using Obroria.RobotCore;
using Obroria.RobotCore.Content;
using Obroria.RobotCore.Content.Models;
using Obroria.RobotCore.Wizard;
using ReactiveUI;
using Xamarin.Forms;

namespace Obroria.ViewModels
{
    public class FirmwareUpdateSuccessViewModel: ReactiveObject
    {
        private readonly IAnalyticsService _analyticsService;
        private ImageSource _firmwareUpdateSuccessImage;

        public ReactiveCommand<Unit, Unit> NextCommand;

        public ImageSource FirmwareUpdateSuccessImage
        {
            get => _firmwareUpdateSuccessImage;
            set => this.RaiseAndSetIfChanged(ref _firmwareUpdateSuccessImage, value);
        }

        public FirmwareUpdateSuccessViewModel(IAppStore store, IAnalyticsService analyticsService, IImageFileForModelNumber imageFileForModelNumber, IDurableWizardService durableWizardService)
        {
            _analyticsService = analyticsService;

            // Read once, so the image is not refreshed if the wizard's product type changes later.
            var modelType = durableWizardService.DurableInfo.ProductType.ModelType;

            FirmwareUpdateSuccessImage = ImageSource.FromFile(imageFileForModelNumber.GetProductSpecificImageFileName(ImageFileForModelNumber.ImageName.IllustrationFirmwareUpdateSuccess, modelType, ModelColor.Unspecified));

            NextCommand = ReactiveCommand.Create(() =>
            {
                // The lambda captures the store, while analytics goes through the stored field.
                // Both are called on every execution, with the dispatch first.
                store.Dispatch(new UpdateFirmwareComplete());
                _analyticsService.TrackEvent(AnalyticsConstants.Firmware.FirmwareUpdateSuccessPage, AnalyticsConstants.Firmware.UpdateFirmwareComplete);
            });
        }
    }
}
