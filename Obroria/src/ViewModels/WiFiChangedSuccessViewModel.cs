/*
 * Backs the screen shown after a robot's Wi-Fi settings change. It picks the completion
 * illustration for the current model type once, at construction, and offers a Done command that
 * dispatches ChangeWiFiSuccess to the store.
 */
using System;
using System.Reactive.Linq;
using Obroria.VeldeNex;
using Obroria.Redux.Actions.ManageDurablePage;
using Obroria.RobotCore.Content;
using Obroria.RobotCore.Content.Models;
using Obroria.RobotCore.Wizard;
using ReactiveUI;
using Xamarin.Forms;

namespace Obroria.ViewModels
{
    public class WiFiChangedSuccessViewModel : ReactiveObject
    {
        public ReactiveCommand<System.Reactive.Unit, System.Reactive.Unit> DoneCommand;
        private ImageSource _finalizingCompleteImage;
        public IObservable<ModelType> ModelTypeObservable { get; }
        public ImageSource FinalizingCompleteImage
        {
            get => _finalizingCompleteImage;
            set => this.RaiseAndSetIfChanged(ref _finalizingCompleteImage, value);
        }

        public WiFiChangedSuccessViewModel(
            IAppStore store,
            IImageFileForModelNumber imageFileForModelNumber,
            IDurableWizardService durableWizardService)
        {
            DoneCommand = ReactiveCommand.Create(() => store.Dispatch(new ChangeWiFiSuccess()));
            // The durable info must already be set when this view model is built, because its
            // product type is read directly.
            ModelType modelType = durableWizardService.DurableInfo.ProductType.ModelType;
            // The colour is passed as Unspecified, so only the model type chooses the image file.
            FinalizingCompleteImage = ImageSource.FromFile(
                imageFileForModelNumber.GetProductSpecificImageFileName(
                    ImageFileForModelNumber.ImageName.IllustrationFinalizingComplete,
                    modelType,
                    ModelColor.Unspecified));
        }
    }
}
