/*
 * Shows the product-details help screen for one robot model. The constructor stores the view model
 * and services, and binds the found-details button to its command whenever the page is active.
 * Each appearance of the page records an analytics page view. A caller passes the model type to
 * Initialize, which picks the image and localized description for that model and then shows the
 * title.
 */
using System.Reactive.Disposables;
using Obroria.RobotCore;
using Obroria.RobotCore.Content.Models;
using Obroria.Ui;
using Obroria.Utils;
using Obroria.ViewModels;
using ReactiveUI;
using ReactiveUI.XamForms;
using Xamarin.Forms;

namespace Obroria.Views
{
    public partial class FindProductDetailsPage : ObroriaContentPage<FindProductDetailsPageViewModel>, IContainerInitializable<ModelType>
    {
        private readonly IAnalyticsService _analyticsService;
        private readonly Internationalization.IStringProvider _stringProvider;

        public FindProductDetailsPage(FindProductDetailsPageViewModel viewModel, IAnalyticsService analyticsService, Internationalization.IStringProvider stringProvider)
        {
            // Builds the XAML-named elements, such as FoundProductDetailsButton, that the binding
            // below and Initialize refer to.
            InitializeComponent();

            ViewModel = viewModel;
            _analyticsService = analyticsService;
            _stringProvider = stringProvider;

            // The binding is made on each activation and disposed on deactivation through
            // DisposeWith, so repeated visits do not stack up command bindings.
            this.WhenActivated(disposable =>
            {
                this.BindCommand(ViewModel, vm => vm.FoundProductDetailsCommand, v => v.FoundProductDetailsButton)
                    .DisposeWith(disposable);
            });
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Runs on every appearance, so returning to this page logs another view.
            _analyticsService.TrackPageView(AnalyticsConstants.Pairing.FindProductDetailsPage);
        }

        /// <summary>
        /// Each case sets an image file and a string key. Only CrossWave3 and CrossWaveX7 also set
        /// a 20-unit top margin and AspectFill. The other cases leave the image's margin and aspect
        /// unchanged, so they keep whatever values they had before.
        /// </summary>
        public void Initialize(ModelType modelType)
        {
            switch (modelType)
            {
                case ModelType.CrossWave3:
                    DurableImage.Source = ImageSource.FromFile("product_details_crosswave3");
                    DurableImage.Margin = new Thickness(0, 20, 0, 0);
                    DurableImage.Aspect = Aspect.AspectFill;
                    ProductDetailsDesc.Text = _stringProvider.GetString("find_product_details_desc_crosswave3");
                    break;
                case ModelType.CleanView:
                    DurableImage.Source = ImageSource.FromFile("product_details_cleanview");
                    ProductDetailsDesc.Text = _stringProvider.GetString("find_product_details_desc_clean_view");
                    break;
                case ModelType.SpinWave:
                    DurableImage.Source = ImageSource.FromFile("product_details_spinwave");
                    ProductDetailsDesc.Text = _stringProvider.GetString("find_product_details_desc_spin_wave");
                    break;
                case ModelType.SpinWave2:
                    DurableImage.Source = ImageSource.FromFile("product_details_spinwave2");
                    ProductDetailsDesc.Text = _stringProvider.GetString("find_product_details_desc_spinwave2");
                    break;
                case ModelType.Air320:
                    DurableImage.Source = ImageSource.FromFile("product_details_aircare");
                    ProductDetailsDesc.Text = _stringProvider.GetString("find_product_details_desc_aircare");
                    break;
                // EV775 reuses the CleanView image but has its own description text.
                case ModelType.EV775:
                    DurableImage.Source = ImageSource.FromFile("product_details_cleanview");
                    ProductDetailsDesc.Text = _stringProvider.GetString("find_product_details_desc_ev_775");
                    break;
                case ModelType.CrossWaveX7:
                    DurableImage.Source = ImageSource.FromFile("product_details_crosswavex7");
                    DurableImage.Margin = new Thickness(0, 20, 0, 0);
                    DurableImage.Aspect = Aspect.AspectFill;
                    ProductDetailsDesc.Text = _stringProvider.GetString("find_product_details_desc_crosswavex7");
                    break;
                case ModelType.Air280:
                    DurableImage.Source = ImageSource.FromFile("product_details_aircare280");
                    ProductDetailsDesc.Text = _stringProvider.GetString("find_product_details_desc_aircare280");
                    break;
                // Any model not listed above, including values added later to ModelType, gets the
                // pet image and text.
                default:
                    DurableImage.Source = ImageSource.FromFile("product_details_icon_pet");
                    ProductDetailsDesc.Text = _stringProvider.GetString("find_product_details_desc_icon_pet");
                    break;

            }

            // Runs after every branch, including the default, so the title appears once a model
            // has been applied.
            ProductDetailsTitle.IsVisible = true;
        }
    }
}
