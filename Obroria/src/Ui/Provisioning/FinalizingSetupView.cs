/*
 * Shows the finalizing image, whose source is bound by name to
 * FinalizingSetupViewModel.FinalizingImageSource, above an activity indicator that is always
 * running.
 */
using Obroria.ViewModels;
using Xamarin.Forms;

namespace Obroria.Ui.Provisioning
{
    /// <summary>
    /// The pairing wizard's screen while setup is finalized: the product's finalizing animation.
    /// </summary>
    public class FinalizingSetupView : ObroriaContentView<FinalizingSetupViewModel>, IDurableWizardView
    {
        public FinalizingSetupView(FinalizingSetupViewModel viewModel)
        {
            var image = new Image { Aspect = Aspect.AspectFit, HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.CenterAndExpand, AutomationId = "FinalizingImage" };
            image.SetBinding(Image.SourceProperty, nameof(FinalizingSetupViewModel.FinalizingImageSource));
            Content = new StackLayout { Margin = 20, Children = { image, new ActivityIndicator { IsRunning = true, Color = Color.White } } };
            ViewModel = viewModel;
        }

        /// <summary>
        /// A constant key, the same for every instance of this view.
        /// </summary>
        public string PageKey => "FinalizingSetupView";
    }
}
