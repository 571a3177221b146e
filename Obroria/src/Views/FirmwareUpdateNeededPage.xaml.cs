/*
 * Wires the firmware-update prompt's image, description and three buttons to its view model while
 * the page is active. Bindings are made on each activation and disposed with that activation, so
 * none outlive the visible page.
 */
using System.Reactive.Disposables;
using Obroria.Controls;
using Obroria.RobotCore;
using Obroria.Ui;
using Obroria.ViewModels;
using Xamarin.Forms.Xaml;
using ReactiveUI;
using ReactiveUI.XamForms;
using Xamarin.Forms;
using Xamarin.Essentials;

namespace Obroria.Views
{
    public partial class FirmwareUpdateNeededPage : ObroriaContentPage<FirmwareUpdateNeededViewModel>
    {
        private readonly IAnalyticsService _analyticsService;

        public FirmwareUpdateNeededPage(FirmwareUpdateNeededViewModel viewModel, IAnalyticsService analyticsService)
        {
            InitializeComponent();
            _analyticsService = analyticsService;
            // Set before activation so the bindings below have a view model when the page appears.
            ViewModel = viewModel;
            this.WhenActivated(disposable =>
            {
                // Bind is two-way, so the image Source and the view model property stay in sync.
                this.Bind(ViewModel, vm => vm.FirmwareUpdateNeededImage, v => v.FirmwareUpdateNeededImage.Source)
                    .DisposeWith(disposable);

                this.Bind(ViewModel, vm => vm.FirmwareUpdateNeededDescription, v => v.FirmwareUpdateNeededDescription.Text)
                    .DisposeWith(disposable);

                // Bind Commands
                this.BindCommand(ViewModel, vm => vm.UpdateFirmwareCommand, v => v.UpdateFirmwareButton, "Clicked")
                    .DisposeWith(disposable);

                // Close and Cancel both run CloseModalCommand, so changing that command changes
                // both buttons.
                this.BindCommand(ViewModel, vm => vm.CloseModalCommand, v => v.CloseModalButton, "Clicked")
                    .DisposeWith(disposable);

                // Bind Commands
                this.BindCommand(ViewModel, vm => vm.CloseModalCommand, v => v.CancelButton, "Clicked")
                    .DisposeWith(disposable);
            });
        }
    }
}
