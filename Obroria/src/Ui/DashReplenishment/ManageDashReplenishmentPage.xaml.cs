/*
 * Binds the dash replenishment view model's commands to the page's settings gesture recognizer and
 * deregister button while the page is active, and answers the view model's deregistration prompts
 * with localized alerts. The yes/no choice from a confirmation dialog goes back to the view model
 * through an interaction, and a failed deregistration shows a separate alert. Every binding and
 * subscription is disposed when the page deactivates.
 */
using System;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Obroria.Internationalization;
using ReactiveUI;
using ReactiveUI.XamForms;
using Xamarin.Forms.Xaml;

namespace Obroria.Ui.DashReplenishment {
  public partial class ManageDashReplenishmentPage : ReactiveObroriaContentPage<ManageDashReplenishmentViewModel> {
    public ManageDashReplenishmentPage(
        ManageDashReplenishmentViewModel viewModel, IStringProvider stringProvider) {
      this.InitializeComponent();
      // Set before activation because the activation block reads ViewModel directly.
      this.ViewModel = viewModel;
      this.WhenActivated(disposable => {
        this
            .BindCommand(this.ViewModel, vm => vm.ManageSettingsCommand, v => v.ManageSettingsRecognizer)
            .DisposeWith(disposable);

        this
            .BindCommand(this.ViewModel, vm => vm.DeregisterCommand, v => v.DeregisterButton)
            .DisposeWith(disposable);

        // Errors from running the deregister command arrive here, and each one shows an alert that
        // has only one button.
        this.ViewModel.DeregisterCommand.ThrownExceptions
            .Subscribe(_ => this.DisplayAlert(
                stringProvider.GetString("manage_replenishment_deregister_failed_title"),
                stringProvider.GetString("manage_replenishment_deregister_failed_body"),
                stringProvider.GetString("manage_replenishment_deregister_failed_accept")))
            .DisposeWith(disposable);

        this.ViewModel.DeregisterInteraction
            .RegisterHandler(async (IInteractionContext<Unit, bool> interaction) => {
              bool shouldDeregister = await this.DisplayAlert(
                  stringProvider.GetString("manage_replenishment_deregister_confirm_title"),
                  stringProvider.GetString("manage_replenishment_deregister_confirm_body"),
                  stringProvider.GetString("manage_replenishment_deregister_confirm_accept"),
                  stringProvider.GetString("manage_replenishment_deregister_confirm_cancel"));

              // True when the user taps the accept label and false on cancel. The view model reads
              // this as the interaction's output.
              interaction.SetOutput(shouldDeregister);
            })
            .DisposeWith(disposable);
      });
    }
  }
}
