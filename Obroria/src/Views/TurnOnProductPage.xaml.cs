/*
 * Shows a view model's power-on title, details, image and start buttons, and binds two button
 * commands to it. The bindings exist only while the page is active. A page view is logged to
 * analytics each time the page appears.
 */
using System.Reactive.Disposables;
using Obroria.Controls;
using Obroria.Internationalization;
using Obroria.RobotCore;
using Obroria.Ui;
using Obroria.ViewModels;

using ReactiveUI;
using ReactiveUI.XamForms;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obroria.Views
{
    public partial class TurnOnProductPage : ObroriaContentPage<TurnOnProductPageViewModel>
    {
        readonly IAnalyticsService _analyticsService;
        readonly IStringProvider _stringProvider;

        public TurnOnProductPage(TurnOnProductPageViewModel viewModel, IAnalyticsService analyticsService, IStringProvider stringProvider)
        {
            InitializeComponent();
            _stringProvider = stringProvider;
            _analyticsService = analyticsService;
            ViewModel = viewModel;

            // Each binding is added to the activation's disposable, so it is released when the
            // page deactivates and rebuilt on the next activation.
            this.WhenActivated(disposable =>
            {
                this.BindCommand(ViewModel, vm => vm.PowerOnButtonCommand, v => v.LetsBeginButton)
                    .DisposeWith(disposable);
                this.BindCommand(ViewModel, vm => vm.R5BumperPageCommand, v => v.LetsBeginButton2)
                    .DisposeWith(disposable);
                this.OneWayBind(ViewModel, vm => vm.R5BumperButtonVisible, v => v.LetsBeginButton2.IsVisible)
                    .DisposeWith(disposable);
                // The view model exposes a hidden flag, so it is inverted here:
                // LetsBeginButtonHidden true makes the button invisible.
                this.OneWayBind(ViewModel, vm => vm.LetsBeginButtonHidden, v => v.LetsBeginButton.IsVisible, hidden => !hidden)
                    .DisposeWith(disposable);
                this.OneWayBind(ViewModel, vm => vm.PowerOnDetails, v => v.PowerOnDetails.Text)
                    .DisposeWith(disposable);
                this.OneWayBind(ViewModel, vm => vm.PowerOnImage, v => v.PowerOnImageLarge.Source)
                    .DisposeWith(disposable);
                // Both image controls get the same source, and the two visibility bindings below
                // show exactly one of them: IsSmallImageVisible true shows the small image and
                // hides the large one.
                this.OneWayBind(ViewModel, vm => vm.PowerOnImage, v => v.PowerOnImageSmall.Source)
                    .DisposeWith(disposable);
                this.OneWayBind(ViewModel, vm => vm.IsSmallImageVisible, v => v.PowerOnImageSmall.IsVisible)
                    .DisposeWith(disposable);
                this.OneWayBind(ViewModel, vm => vm.IsSmallImageVisible, v => v.PowerOnImageLarge.IsVisible, show => !show)
                    .DisposeWith(disposable);
                this.OneWayBind(ViewModel, vm => vm.PowerOnTitle, v => v.PowerOnTitle.Text)
                    .DisposeWith(disposable);
            });
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Runs on every appearance, including returns to this page, not only on first
            // construction.
            _analyticsService.TrackPageView(AnalyticsConstants.Pairing.TurnOnProductPage);
        }
    }
}
