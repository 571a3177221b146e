/*
 * Shows the support screen: while the page is active it binds the contact command, the product
 * rows and the spinner's visibility to the view model, and it sends the hardware back button to
 * the landing page.
 */
using Obroria.Controls;
using Obroria.Ui;
using Obroria.ViewModels;
using System;
using ReactiveUI;
using ReactiveUI.XamForms;
using System.Reactive.Disposables;

namespace Obroria.Views
{
    public partial class SupportPage : ObroriaContentPage<SupportViewModel>
    {
        public SupportPage(SupportViewModel viewModel)
        {
            InitializeComponent();

            // Must be set before activation, because the activation block reads ViewModel directly
            // and would throw on null.
            ViewModel = viewModel;

            // Bindings live only while the page is active and are disposed when it deactivates.
            this.WhenActivated(disposable =>
            {
                this.BindCommand(ViewModel, vm => vm.ContactUsCommand, v => v.ContactUsButton)
                    .DisposeWith(disposable);
                this.OneWayBind(ViewModel, vm => vm.ProductRows, v => v.ProductsList.ItemsSource)
                    .DisposeWith(disposable);
                ViewModel.LoadingSpinnerVisibleObservable
                    .BindTo(this, v => v.LoadingSpinner.IsVisible)
                    .DisposeWith(disposable);
                ViewModel.LoadingSpinnerVisibleObservable.Subscribe()
                    .DisposeWith(disposable);
            });
        }

        protected override bool OnBackButtonPressed()
        {
            base.OnBackButtonPressed();
            ViewModel.OpenLandingPage();
            // Returning true marks the press handled, so the default back navigation is skipped.
            return true;
        }
    }
}
