/*
 * Prepares the loading screen shown while connecting to a robot. It reads the model type stored by
 * the durable wizard service once, at construction, and uses it to pick a product-specific
 * illustration and title. All three properties raise change notifications, so a bound view picks
 * up the values.
 */
using Obroria.RobotCore.Content;
using Obroria.RobotCore.Content.Models;
using Obroria.RobotCore.Wizard;
using ReactiveUI;
using Xamarin.Forms;

namespace Obroria.ViewModels
{
    public class ConnectingToRobotLoadingViewModel : ReactiveObject
    {
        private string _connectingToRobotTitle;
        
        public string ConnectingToRobotTitle { get => _connectingToRobotTitle; set => this.RaiseAndSetIfChanged(ref _connectingToRobotTitle, value); }

        private bool _isAnimating;
        
        public bool IsAnimating { get => _isAnimating; set => this.RaiseAndSetIfChanged(ref _isAnimating, value); }

        private ImageSource _productLoadingImage;

        public ImageSource ProductLoadingImage { get => _productLoadingImage; set => this.RaiseAndSetIfChanged(ref _productLoadingImage, value); }

        public ConnectingToRobotLoadingViewModel(IImageFileForModelNumber imageFileForModelNumber,
            IStringNameForModelType stringNameForModelType, IDurableWizardService durableWizardService)
        {
            // IsAnimating starts true and nothing in this class sets it back, so the view animates
            // for the whole life of this view model.
            IsAnimating = true;

            var modelType = durableWizardService.DurableInfo.ProductType.ModelType;

            ProductLoadingImage = ImageSource.FromFile(imageFileForModelNumber.GetProductSpecificImageFileName(ImageFileForModelNumber.ImageName.IllustrationConnecting, modelType, ModelColor.Unspecified));
            ConnectingToRobotTitle = stringNameForModelType.GetProductSpecificTextForModelType(StringNameForModelType.StringName.ConnectingToRobot, modelType);
        }
    }
}
