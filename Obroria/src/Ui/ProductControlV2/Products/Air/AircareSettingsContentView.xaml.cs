/*
 * Links a fan-speed radio selector and Cancel and Apply buttons to the injected view model,
 * creating the bindings each time the view activates and disposing them on deactivation so none
 * outlives the view.
 */
using ReactiveUI;
using ReactiveUI.XamForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Reactive.Disposables;
using Obroria.Controls;
using Obroria.ViewModels;

namespace Obroria.Ui.ProductControlV2.Products.Air
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AircareSettingsContentView : ObroriaContentView<AircareSettingsContentViewModel>
    {
        public AircareSettingsContentView(AircareSettingsContentViewModel viewModel)
        {
            InitializeComponent();
            ViewModel = viewModel;

            this.WhenActivated(disposable =>
            {
                // Two-way: picking a button updates the view model's SelectedButton, and a
                // view-model change moves the shown selection.
                this.Bind(ViewModel, vm => vm.SelectedButton, v => v.FanSpeedContainer.SelectedButton)
                    .DisposeWith(disposable);

                // One-way, so the fan-speed options come only from the view model.
                this.OneWayBind(ViewModel, vm => vm.AvailableFanSpeeds, v => v.FanSpeedContainer.RadioButtonList)
                    .DisposeWith(disposable);

                this.BindCommand(ViewModel, vm => vm.CancelCommand, v => v.CancelButton)
                    .DisposeWith(disposable);

                this.BindCommand(ViewModel, vm => vm.ApplyCommand, v => v.ApplyButton)
                    .DisposeWith(disposable);
            });
        }
    }
}
