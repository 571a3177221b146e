/*
 * Picks the pairing-finalizing animation for the model chosen earlier in the wizard and exposes it
 * as an embedded image source. The model type comes from the durable wizard state, so that state
 * must already hold a product type when this view model is built.
 */
using System.Reflection;
using FFImageLoading.Forms;
using ReactiveUI;
using Obroria.RobotCore.Wizard;
using Obroria.RobotCore.Content;
using Obroria.RobotCore.Content.Models;
using static Obroria.RobotCore.Content.ImageFileForModelNumber;


namespace Obroria.ViewModels
{
    public class FinalizingSetupViewModel : ReactiveObject
    {
        private EmbeddedResourceImageSource _finalizingImageSource;
        public EmbeddedResourceImageSource FinalizingImageSource
        {
            get => _finalizingImageSource;
            set => this.RaiseAndSetIfChanged(ref _finalizingImageSource, value);
        }        

        public FinalizingSetupViewModel(IDurableWizardService durableWizardService, IImageFileForModelNumber imageFileForModelNumber)
        {
            var modelNumber = durableWizardService.DurableInfo.ProductType.ModelType;
            // Color is passed as Unspecified, so only the model type selects the animation file.
            string animationFileName = imageFileForModelNumber.GetProductSpecificAnimationFileName(AnimationName.PairingFinalizing, modelNumber, ModelColor.Unspecified);
            // The name must match an embedded .gif under Resources.Animations in the "Obroria"
            // assembly.
            FinalizingImageSource = new EmbeddedResourceImageSource($"Obroria.Resources.Animations.{animationFileName}.gif", Assembly.Load(new AssemblyName("Obroria")));
        }
    }
}
