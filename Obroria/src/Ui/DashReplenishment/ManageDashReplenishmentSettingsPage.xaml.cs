/*
 * Shows the view model's settings page in a web view and reports each finished navigation back to
 * the view model, so it can react to where the page ended up.
 */
using System;
using ReactiveUI;
using ReactiveUI.XamarinForms;
using Xamarin.Forms;
using System.Reactive.Linq;
using System.Reactive.Disposables;

namespace Obroria.Ui.DashReplenishment
{
	public partial class ManageDashReplenishmentSettingsPage : ObroriaContentPage<ManageDashReplenishmentSettingsViewModel>
    {
        public ManageDashReplenishmentSettingsPage(ManageDashReplenishmentSettingsViewModel viewModel)
		{
			InitializeComponent();

            ViewModel = viewModel;

            // Both subscriptions live only while the page is active: deactivation disposes the
            // binding and detaches the Navigated handler, and the next activation sets them up
            // again.
            this.WhenActivated(disposable =>
            {
                // Xamarin.Forms converts a string to a WebViewSource implicitly, so every new
                // SettingsPageUrl value reloads the web view.
                this.OneWayBind(ViewModel, vm => vm.SettingsPageUrl, v => v.ManageWebView.Source, u => (WebViewSource)u)
                    .DisposeWith(disposable);

                // Navigated fires for each completed navigation, including redirects, and passes
                // the final URL on to the view model.
                Observable.FromEventPattern<WebNavigatedEventArgs>(h => ManageWebView.Navigated += h,
                              h => ManageWebView.Navigated -= h)
                          .Subscribe(n => ViewModel.SettingsPageLoaded(n.EventArgs.Url))
                          .DisposeWith(disposable);
            });
        }
	}
}
