/*
 * Assigns the view model, loads the XAML, then on each activation binds the delete button and
 * privacy-policy gesture to view model commands and drives the spinner's visibility, disposing
 * these bindings on deactivation.
 */
using Obroria.Controls;
using Obroria.ViewModels;
using ReactiveUI;
using ReactiveUI.XamForms;
using System;
using System.CodeDom.Compiler;
using System.Reactive.Disposables;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obroria.Ui.Account
{
    public partial class DeleteAccountPage : ObroriaContentPage<DeleteAccountViewModel>
    {
        public DeleteAccountPage(DeleteAccountViewModel viewModel)
        {
            ViewModel = viewModel;

            InitializeComponent();

			this.WhenActivated(disposable =>
			{
			    // The button's Clicked event is named explicitly as the event that fires the
			    // command.
			    this.BindCommand(ViewModel, vm => vm.DeleteAccountCommand, v => v.DeleteAccountButton, nameof(DeleteAccountButton.Clicked)).DisposeWith(disposable);
			    this.BindCommand(ViewModel, vm => vm.PrivacyPolicyCommand, v => v.PrivacyPolicyGestureRecogniser).DisposeWith(disposable);
			    
				// Spinner visibility follows the observable's latest value.
				ViewModel.LoadingSpinnerIsVisibleObservable.BindTo(this, v => v.LoadingSpinner.IsVisible).DisposeWith(disposable);
				ViewModel.LoadingSpinnerIsVisibleObservable.Subscribe().DisposeWith(disposable);
			});
        }
    }
}
