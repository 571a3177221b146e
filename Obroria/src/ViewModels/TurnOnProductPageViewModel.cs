/*
 * Supplies the power-on page with a model-specific title, description, image and button
 * visibility. The constructor builds both navigation commands, which read the model type only when
 * they run. Initialize must therefore be called first, both to set that model type and to fill
 * every display property. A command run before Initialize dispatches the enum's default value.
 */
using System.Reactive;
using Obroria.VeldeNex;
using Obroria.Internationalization;
using Obroria.Redux.Actions.FindProductDetailsSelectionPage;
using Obroria.Redux.Actions.R5BumperPage;
using Obroria.RobotCore.Content;
using Obroria.RobotCore.Content.Models;
using ReactiveUI;
using Xamarin.Forms;

namespace Obroria.ViewModels
{
    public class TurnOnProductPageViewModel : ReactiveObject
    {

        #region Properties

        private bool _r5BumperButtonVisible;
        public bool R5BumperButtonVisible
        {
            get => _r5BumperButtonVisible;
            set => this.RaiseAndSetIfChanged(ref _r5BumperButtonVisible, value);
        }

        private bool _letsBeginButtonHidden;
        public bool LetsBeginButtonHidden
        {
            get => _letsBeginButtonHidden;
            set => this.RaiseAndSetIfChanged(ref _letsBeginButtonHidden, value);
        }

        private string _powerOnTitle;
        public string PowerOnTitle
        {
            get => _powerOnTitle;
            set => this.RaiseAndSetIfChanged(ref _powerOnTitle, value);
        }

        private string _powerOnDetails;
        public string PowerOnDetails
        {
            get => _powerOnDetails;
            set => this.RaiseAndSetIfChanged(ref _powerOnDetails, value);
        }

        private ImageSource _powerOnImage;
        public ImageSource PowerOnImage
        {
            get => _powerOnImage;
            set => this.RaiseAndSetIfChanged(ref _powerOnImage, value);
        }

        private bool _isSmallImageVisible;
        public bool IsSmallImageVisible
        {
            get => _isSmallImageVisible;
            set => this.RaiseAndSetIfChanged(ref _isSmallImageVisible, value);
        }

        #endregion

        #region Commands

        public ReactiveCommand<Unit, Unit> PowerOnButtonCommand;

        public ReactiveCommand<Unit, Unit> R5BumperPageCommand;

        #endregion
        
        #region Constructors

        public TurnOnProductPageViewModel(
            IAppStore appStore,
            IStringProvider stringProvider,
            IImageFileForModelNumber imageFileForModelNumber,
            Obroria.RobotCore.Content.IStringNameForModelType stringNameForModelType)
        {
            _stringProvider = stringProvider;
            _imageFileForModelNumber = imageFileForModelNumber;
            _stringNameForModelType = stringNameForModelType;

            // Both commands dispatch navigation actions to the app store carrying the model type
            // stored by Initialize.
            R5BumperPageCommand = ReactiveCommand.Create(() => appStore.Dispatch(new ShowR5BumperPage(_modelType)));

            // Passes false as the second argument to ShowFindProductDetailsPage.
            PowerOnButtonCommand = ReactiveCommand.Create(() => appStore.Dispatch(new ShowFindProductDetailsPage(_modelType, false)));
        }

        #endregion

        #region Actions

        /// <summary>
        /// Can be called again to switch models; each call overwrites every display property, so
        /// nothing from an earlier model remains.
        /// </summary>
        public void Initialize(ModelType modelType)
        {
            _modelType = modelType;

            // The color is always Unspecified here, so the image lookup varies by model type
            // alone.
            var modelColor = ModelColor.Unspecified;

            // In the actual flow the power on button visibility is determined solely by model type
            // So we make the assumption that the robot type and color will be sufficient to determine the visibility state.
            PowerOnImage = ImageSource.FromFile(_imageFileForModelNumber.GetProductSpecificImageFileName(ImageFileForModelNumber.ImageName.PowerOnSwitchImage, _modelType, modelColor));

            // The title and description come from the model-specific string lookup, not from the
            // plain string provider.
            PowerOnTitle = _stringNameForModelType.GetProductSpecificTextForModelType(StringNameForModelType.StringName.PowerOnTitle, _modelType);

            PowerOnDetails = _stringNameForModelType.GetProductSpecificTextForModelType(StringNameForModelType.StringName.PowerOnDescription, _modelType);

            // Only SpinWave2 shows the small image and the bumper button, which takes the begin
            // button's place. These three flags always move together.
            IsSmallImageVisible = modelType == ModelType.SpinWave2;

            R5BumperButtonVisible = modelType == ModelType.SpinWave2;

            // Example: SpinWave2 sets all three flags to true; any other model, such as
            // SmartClean1, sets all three to false.
            LetsBeginButtonHidden = modelType == ModelType.SpinWave2;
        }
        
        #endregion
        
        #region Interface Conformance

        IStringProvider _stringProvider;
        IImageFileForModelNumber _imageFileForModelNumber;
        private IStringNameForModelType _stringNameForModelType;
        /// <summary>
        /// Holds the enum's default value until Initialize assigns it; both commands read it each
        /// time they run.
        /// </summary>
        ModelType _modelType;

        #endregion
    }
}
