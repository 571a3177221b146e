/*
 * Wires a modal page's acknowledge button to its view model's close-modal command while the page
 * is active.
 */
using System.Reactive.Disposables;
using ReactiveUI;
using ReactiveUI.XamForms;
using Xamarin.Forms;
using Obroria.Controls;
using Obroria.RobotCore;
using Obroria.Ui;
using Obroria.ViewModels;

namespace Obroria.Views
{
    public partial class ForgotPasswordModalPage : ObroriaContentPage<ForgotPasswordModalViewModel>
    {
        private readonly IAnalyticsService _analyticsService;

        public ForgotPasswordModalPage(ForgotPasswordModalViewModel viewModel, IAnalyticsService analyticsService)
        {
            InitializeComponent();

            _analyticsService = analyticsService;
            // Assigned before activation so the command binding has a view model to read.
            ViewModel = viewModel;
            this.WhenActivated(disposable =>
            {
                // DisposeWith drops the binding on deactivation, so each reactivation binds the
                // Clicked event only once.
                this.BindCommand(ViewModel, vm => vm.CloseModalCommand, v => v.AcknowledgeButton, "Clicked").DisposeWith(disposable);
            });
        }
    }
}
