/*
 * Builds the screen telling the user to switch on the robot's Wi-Fi, with title, instructions,
 * help text and image chosen from the model type held by the durable wizard service. All values
 * are set once in the constructor. NextCommand advances the wizard and logs an analytics event,
 * and NotFlashingCommand opens a help modal for the same model type.
 */
using System;
using System.Reactive;
using Obroria.VeldeNex;
using Obroria.Internationalization;
using Obroria.Redux;
using Obroria.Redux.Actions.PairingWizard;
using Obroria.Redux.Actions.TurnOnRobotWifiInstructionPage;
using Obroria.RobotCore;
using Obroria.RobotCore.Content;
using Obroria.RobotCore.Content.Models;
using Obroria.RobotCore.Wizard;
using ReactiveUI;
using Xamarin.Forms;

namespace Obroria.ViewModels
{
    public class TurnOnRobotWifiInstructionViewModel : ReactiveObject
    {
        public string WifiTitle { get => _wifiTitle; set => this.RaiseAndSetIfChanged(ref _wifiTitle, value); }
        public string WifiInstructions { get => _wifiInstructions; set => this.RaiseAndSetIfChanged(ref _wifiInstructions, value); }
        public string OkButtonText { get => _okButtonText; set => this.RaiseAndSetIfChanged(ref _okButtonText, value); }
        public string WifiIconNotFlashingDescription { get => _wifiIconNotFlashingDescription; set => this.RaiseAndSetIfChanged(ref _wifiIconNotFlashingDescription, value); }

        public ImageSource WifiImageSource { get => _wifiImageSource; set => this.RaiseAndSetIfChanged(ref _wifiImageSource, value); }

        private string _wifiTitle = string.Empty;
        private string _wifiInstructions = string.Empty;
        private string _okButtonText = string.Empty;
        private string _wifiIconNotFlashingDescription = string.Empty;
        private ImageSource _wifiImageSource = string.Empty;

        private readonly IAnalyticsService _analyticsService;

        private readonly IDurableWizardService _durableWizardService;
        private readonly IStringProvider _stringProvider;

        public ReactiveCommand<Unit, Unit> NextCommand, NotFlashingCommand;

        /// <summary>
        /// Mirrors the app store's loading-spinner projection so the view can bind to it.
        /// </summary>
        public IObservable<bool> LoadingSpinnerIsVisibleObservable { get; }

        public TurnOnRobotWifiInstructionViewModel(IAppStore store, IAnalyticsService analyticsService, IStringNameForModelType stringNameForModelType, IDurableWizardService durableWizardService, IStringProvider stringProvider)
        {
            _analyticsService = analyticsService;
            _durableWizardService = durableWizardService;
            _stringProvider = stringProvider;

            LoadingSpinnerIsVisibleObservable = store.Observe(Projections.LoadingSpinnerVisible);

            var baseModelNumber = _durableWizardService.DurableInfo.ProductType.BaseModelNumber;
            var modelType = _durableWizardService.DurableInfo.ProductType.ModelType;

            // These three texts come from product-specific lookups keyed by model type, while the
            // OK button starts with a generic localized string.
            WifiTitle = stringNameForModelType.GetProductSpecificTextForModelType(StringNameForModelType.StringName.TurnOnRobotWifiTitle, modelType);
            WifiInstructions = stringNameForModelType.GetProductSpecificTextForModelType(StringNameForModelType.StringName.TurnOnRobotWifiInstructions, modelType);
            WifiIconNotFlashingDescription = stringNameForModelType.GetProductSpecificTextForModelType(StringNameForModelType.StringName.WifiIconNotFlashing, modelType);
            OkButtonText = _stringProvider.GetString("ok_flashing");

            // Picks the illustration for each model type. CleanView and EV775 share one image, and
            // any model not listed falls back to the generic robot Wi-Fi image.
            switch (modelType)
            {
                case ModelType.CrossWave3:
                    WifiImageSource = ImageSource.FromFile("image_turn_on_crosswave_wifi");
                    break;
                case ModelType.CleanView:
                case ModelType.EV775:
                    WifiImageSource = ImageSource.FromFile("image_turn_on_cleanview_wifi");
                    break;
                case ModelType.SpinWave:
                    WifiImageSource = ImageSource.FromFile("image_turn_on_spinwave_wifi");
                    break;
                case ModelType.SpinWave2:
                    WifiImageSource = ImageSource.FromFile("image_turn_on_spinwave2_wifi");
                    // SpinWave2 alone replaces the generic OK text with a product-specific label.
                    // This works only because the switch runs after OkButtonText was first
                    // assigned.
                    OkButtonText = stringNameForModelType.GetProductSpecificTextForModelType(StringNameForModelType.StringName.TurnOnRobotWifiButtonText, modelType);
                    break;
                case ModelType.Air320:
                    WifiImageSource = ImageSource.FromFile("image_turn_on_aircare_wifi");
                    break;
                case ModelType.CrossWaveX7:
                    WifiImageSource = ImageSource.FromFile("image_turn_on_crosswavex7_wifi");
                    break;
                case ModelType.Air280:
                    WifiImageSource = ImageSource.FromFile("image_turn_on_aircare280_wifi");
                    break;
                default:
                   WifiImageSource = ImageSource.FromFile("image_turn_on_robot_wifi");
                    break;
            }

            NextCommand = ReactiveCommand.Create(() =>
            {
                // The Next action is dispatched before the analytics event is tracked, so each
                // press logs the event after the store has been told to move on.
                store.Dispatch(new Next());
                _analyticsService.TrackEvent(AnalyticsConstants.Pairing.TurnOnRobotWifiPage, AnalyticsConstants.Pairing.TurnOnRobotWifiPageNext);
            });

            NotFlashingCommand = ReactiveCommand.Create(() =>
            {
                // modelType was captured at construction, so the help modal is requested for the
                // same model whose texts and image this screen shows.
                store.Dispatch(new ShowPairingHelpModal(modelType));
            });
        }
    }
}
