/*
 * Shows a pairing page whose button runs the view model's power-on command and whose image follows
 * the view model's image, keeping these bindings only while the page is active, and logs an
 * analytics page view each time it appears.
 */
using System.Diagnostics.CodeAnalysis;
using System.Reactive.Disposables;
using ReactiveUI;
using ReactiveUI.XamForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Obroria.Controls;
using Obroria.Ui;
using Obroria.ViewModels;
using Obroria.RobotCore;
using Obroria.Internationalization;

namespace Obroria.Views
{
    /// <summary>
    /// Page informing the user that they need to turn on a R5 with a broken Bumper sensor 
    /// before they can search for it.
    /// </summary>

    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling",
        Justification = "R5 shim page has multiple required controls to function")]
    public partial class R5BumperPage : ObroriaContentPage<R5BumperViewModel>
    {
        private readonly IAnalyticsService _analyticsService;
        private readonly IStringProvider _stringProvider;

        public R5BumperPage(R5BumperViewModel viewModel, IAnalyticsService analyticsService, IStringProvider stringProvider)
        {
            // This must run first so that the XAML-defined controls exist before activation binds
            // to them.
            InitializeComponent();

            _stringProvider = stringProvider;
            _analyticsService = analyticsService;

            ViewModel = viewModel;

            // The bindings are tied to this disposable, so they are removed when the page
            // deactivates and created again on the next activation.
            this.WhenActivated(disposable =>
            {
                this.BindCommand(ViewModel,
                        vm => vm.PowerOnButtonCommand,
                        v => v.LetsBeginButton)
                    .DisposeWith(disposable);

                this.OneWayBind(ViewModel,
                        vm => vm.R5BumperImage,
                        v => v.R5BumperImage.Source)
                    .DisposeWith(disposable);
            });
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // This runs on every appearance, so returning to the page records another view.
            _analyticsService.TrackPageView(AnalyticsConstants.Pairing.R5BumperPage);
        }
    }
}
