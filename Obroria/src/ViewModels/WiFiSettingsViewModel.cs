/*
 * Offers a command to change a robot's Wi-Fi. At construction it looks up the device by the
 * product controller's thing name and resolves its model type once. The command shows a
 * confirmation modal with model-specific text, and if the first result is chosen, it either
 * resumes a Wi-Fi update from stored durable connection info or goes through the product details
 * step.
 */
using System.Reactive;
using System.Reactive.Linq;
using Obroria.VeldeNex;
using Obroria.RobotCore.Api.Client.Configuration;
using Obroria.RobotCore.Content;
using Obroria.RobotCore.Content.Models;
using Obroria.RobotCore.Devices;
using Obroria.RobotCore.Pairing;
using Obroria.RobotCore.Products;
using Obroria.RobotCore.Wizard;
using Obroria.Ui.Modals;
using Obroria.Ui.Pairing;
using Obroria.Ui.ProductControlV2;
using Obroria.Utils;
using ReactiveUI;
using Xamarin.Forms;

namespace Obroria.ViewModels
{
    public class WiFiSettingsViewModel : ReactiveObject
    {
        public ReactiveCommand<Unit, Unit> ChangeCommand;
        
        public WiFiSettingsViewModel(
            IModalPresenter modalPresenter,
            IProductController productController,
            IThingsService thingsService,
            IStringNameForModelType stringNameForModelType,
            IDurableWizardService durableWizardService,
            IProductService productService,
            IAppStore store)
        {
            // The device and model type are read once here, so the command keeps using them for
            // the whole life of this view model.
            var device = thingsService.GetThing(productController.thingName);
            // An unknown base model number yields a null product type, which falls back to
            // IconPet.
            var modelType = productService.GetProductTypeOrNull(device.BaseModelNumber)?.ModelType ?? ModelType.IconPet;

            ChangeCommand = ReactiveCommand.CreateFromTask(async () =>
            {
                var actionToken = await modalPresenter.PresentMultiOptionModal(
                new ModalOptions
                {
                    ModalKey = modelType.GetDescription() + ".ChangeWifiDescriptionModal",
                    TitleToken = "change_wifi_header",
                    BodyToken = stringNameForModelType.GetTokenForModelType(StringNameForModelType.StringName.ChangeRobotWifiDescription, modelType),
                    OptionsTokens = new[]
                        {
                            "wifi_settings_change_wifi",
                            "cancel_wifi"
                        },
                    ShowXToClose = true,
                    AlignBodyStart = false
                });
                // Only a result of 0 goes on to the Wi-Fi update; any other result ends the
                // command with no action.
                if (actionToken == 0)
                {
                    DurableWifiConnectionInfo connectionInfo = await durableWizardService.GetDurableConnectionInfo(productController.thingName);
                    // With no stored connection info, or for an IconPet product, the wizard goes
                    // through GetProductDetails for a Wi-Fi update; otherwise it starts directly
                    // with the saved connection info.
                    if (connectionInfo == null || connectionInfo.ProductType.ModelType == ModelType.IconPet)
                    {
                        durableWizardService.GetProductDetails(PairingType.WiFiUpdate);
                    }
                    else
                    {
                        durableWizardService.Start(PairingType.WiFiUpdate, connectionInfo);
                    }
                }
            });
        }
    }
}
