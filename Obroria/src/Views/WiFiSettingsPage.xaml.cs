/*
 * A page that receives its view model through the constructor and, while it is shown, wires the
 * view model's change command to the change button.
 */
using System.Reactive.Disposables;
using Obroria.Ui;
using Obroria.ViewModels;
using ReactiveUI;

namespace Obroria.Views
{
    public partial class WiFiSettingsPage : ReactiveObroriaContentPage<WiFiSettingsViewModel>
    {
        public WiFiSettingsPage(WiFiSettingsViewModel viewModel)
        {
            InitializeComponent();

            ViewModel = viewModel;
            
            this.WhenActivated(disposable =>
            {
                // Disposing with the activation scope ends the binding when the page deactivates,
                // so each reactivation leaves only one live binding.
                this.BindCommand(ViewModel, vm => vm.ChangeCommand, v => v.ChangeButton)
                    .DisposeWith(disposable);
            });
        }
    }
}
