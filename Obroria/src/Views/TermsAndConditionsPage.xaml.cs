/*
 * Wires a terms-and-conditions screen to its view model. While the page is active, the spinner
 * flag shows the loading indicator and blocks input on the submit button, legal label and country
 * picker. The country list and selection feed the picker, and taps run the legal and submit
 * commands. On app resume, back-button handling goes to the injected browser.
 */
using ReactiveUI.XamForms;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Obroria.Ui;
using Obroria.ViewModels;
using ReactiveUI;
using System.Reactive.Disposables;
using Obroria.Network;
using Plugin.Share;
using System.Reactive.Linq;
using Obroria.Internationalization;
using Obroria.RobotCore;
using Obroria.RobotCore.Api.Client.Models;
using Obroria.Utils;

namespace Obroria.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TermsAndConditionsPage : ReactiveObroriaContentPage<TermsAndConditionsViewModel>, IAppStateAware
    {
        private readonly IAnalyticsService _analyticsService;
        private readonly ICustomBrowser _customBrowser;

        public TermsAndConditionsPage(TermsAndConditionsViewModel viewModel, IAnalyticsService analyticsService, ICustomBrowser customBrowser)
        {
            InitializeComponent();
            _analyticsService = analyticsService;
            _customBrowser = customBrowser;

            ViewModel = viewModel;
            // These bindings exist only while the page is activated and are disposed when it
            // deactivates, so they never outlive the visible page.
            this.WhenActivated(disposable =>
            {
                this.OneWayBind(ViewModel, vm => vm.ShowSpinner, v => v.LoadingSpinner.IsVisible)
                    .DisposeWith(disposable);
                // With InputTransparent following the spinner flag, the button, label and picker
                // ignore taps while work is in progress.
                this.OneWayBind(ViewModel, vm => vm.ShowSpinner, v => v.TermsSubmitButton.InputTransparent)
                    .DisposeWith(disposable);
                this.OneWayBind(ViewModel, vm => vm.ShowSpinner, v => v.LegalLabel.InputTransparent)
                    .DisposeWith(disposable);
                this.OneWayBind(ViewModel, vm => vm.ShowSpinner, v => v.CountryPicker.InputTransparent)
                    .DisposeWith(disposable);
                this.OneWayBind(ViewModel, vm => vm.Countries, v => v.CountryPicker.ItemsSource)
                    .DisposeWith(disposable);
                this.OneWayBind(ViewModel, vm => vm.ShowCountryError, v => v.CountryRequiredLabel.IsVisible)
                    .DisposeWith(disposable);
                // This is a two-way binding: picking a country updates CountriesSelectedIndex, and
                // changing that index in the view model moves the picker.
                this.Bind(ViewModel, vm => vm.CountriesSelectedIndex, v => v.CountryPicker.SelectedIndex)
                    .DisposeWith(disposable);
                this.BindCommand(ViewModel, vm => vm.ShowLegalCommand, v => v.LegalGesture)
                    .DisposeWith(disposable);
                // The Clicked event is named explicitly as the trigger for the submit command.
                this.BindCommand(ViewModel, vm => vm.TermsSubmitCommand, v => v.TermsSubmitButton, nameof(Button.Clicked))
                    .DisposeWith(disposable);
            });
        }

        /// <summary>
        /// Runs when the app resumes and only asks the browser to handle the back button.
        /// </summary>
        public void OnResumeApplicationAsync()
        {
            _customBrowser.HandleBackButton();
        }

        public void OnSleepApplicationAsync()
        {
            // Needed for interface. Leave blank.
        }

        /// <summary>
        /// Only the base behaviour runs; the page adds nothing on appearing.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
        }
    }
}
