/*
 * Backs the Wi-Fi permission step of the pairing wizard. At construction it reads the model type
 * from the durable wizard info and uses it to choose the title, description and illustration. The
 * next-button text is looked up by a fixed key. The Next command dispatches the wizard's Next
 * action and then records an analytics event. All displayed values are set once, so a later change
 * to the durable info does not update this screen.
 */
using Obroria.VeldeNex;
using Obroria.Internationalization;
using Obroria.RobotCore;
using Obroria.RobotCore.Content;
using Obroria.RobotCore.Content.Models;
using Obroria.RobotCore.Wizard;
using ReactiveUI;
using Xamarin.Forms;
using Obroria.Redux.Actions.PairingWizard;

namespace Obroria.ViewModels
{
    public class WifiPermissionViewModel : ReactiveObject
    {
        private string _wifiJoinTitle;
        private string _wifiJoinDescription;
        private string _nextButtonText;
        private Xamarin.Forms.ImageSource _wifiImageSource = string.Empty;
        public ReactiveCommand<System.Reactive.Unit, System.Reactive.Unit> NextCommand;
        /// <summary>
        /// Kept in fields, but the constructor uses its parameters directly for the text lookups.
        /// </summary>
        public IStringProvider _stringProvider;
        public IAnalyticsService _analyticsService;

        public string WifiJoinTitle
        {
            get => _wifiJoinTitle;
            set => this.RaiseAndSetIfChanged(ref _wifiJoinTitle, value);
        }

        public string WifiJoinDescription
        {
            get => _wifiJoinDescription;
            set => this.RaiseAndSetIfChanged(ref _wifiJoinDescription, value);
        }

        public string NextButtonText
        {
            get => _nextButtonText;
            set => this.RaiseAndSetIfChanged(ref _nextButtonText, value);
        }

        public ImageSource WifiImageSource
        {
            get => _wifiImageSource;
            set => this.RaiseAndSetIfChanged(ref _wifiImageSource, value);
        }

        public WifiPermissionViewModel(IAppStore appStore,
                                       IAnalyticsService analyticsService,
                                       IStringProvider stringProvider,
                                       IStringNameForModelType stringNameForModelType,
                                       IDurableWizardService durableWizardService)
        {
            _stringProvider = stringProvider;
            _analyticsService = analyticsService;
            NextButtonText = stringProvider.GetString("wifi_permission_next");

            // Requires the durable info to be present when the view model is constructed.
            ModelType modelType = durableWizardService.DurableInfo.ProductType.ModelType;

            WifiJoinTitle = stringNameForModelType.GetProductSpecificTextForModelType(
                StringNameForModelType.StringName.PairingWifiPermissionTitle, modelType);

            WifiJoinDescription = stringNameForModelType.GetProductSpecificTextForModelType(
                StringNameForModelType.StringName.PairingWifiPermissionDescription, modelType);

            // CleanView and EV775 share one image. Any model type not listed here, for example
            // IconPet, gets the default Crosswave illustration.
            switch (modelType) {
                case ModelType.SpinWave :
                    WifiImageSource = ImageSource.FromFile("illustration_spinwave_wifi");
                    break;
                case ModelType.SpinWave2 :
                    WifiImageSource = ImageSource.FromFile("illustration_spinwave2_wifi");
                    break;
                case ModelType.CleanView :
                case ModelType.EV775 :
                    WifiImageSource = ImageSource.FromFile("illustration_cleanview_wifi");
                    break;
                case ModelType.Air320 :
                    WifiImageSource = ImageSource.FromFile("illustration_aircare_wifi");
                    break;
                case ModelType.Air280 :
                    WifiImageSource = ImageSource.FromFile("illustration_aircare280_wifi");
                    break;
                case ModelType.CrossWaveX7 :
                    WifiImageSource = ImageSource.FromFile("illustration_crosswavex7_wifi");
                    break;
                default:
                    WifiImageSource = ImageSource.FromFile("illustration_crosswave_wifi");
                    break;
            }

            // The wizard advances first and the analytics event is recorded afterwards, with no
            // extra properties passed.
            NextCommand = ReactiveCommand.Create(() => {
                appStore.Dispatch(new Next());
                _analyticsService.TrackEvent(
                    AnalyticsConstants.Pairing.WifiPermissionPage,
                    AnalyticsConstants.Pairing.WifiPermissionPageNext,
                    null);
            });
        }
    }
}
