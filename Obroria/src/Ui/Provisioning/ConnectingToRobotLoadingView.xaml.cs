/*
 * Shows the robot-connection loading screen, binding its image, title text and pulse animation to
 * the supplied view model while the view is active.
 */
using System.Reactive.Disposables;
using Obroria.RobotCore.Wizard;
using ReactiveUI;

namespace Obroria.Ui.Provisioning
{
    public partial class ConnectingToRobotLoadingView : ObroriaContentView<ViewModels.ConnectingToRobotLoadingViewModel>, IDurableWizardView
    {
        public ConnectingToRobotLoadingView(ViewModels.ConnectingToRobotLoadingViewModel viewModel)
        {
            InitializeComponent();
            ViewModel = viewModel;
            // Bindings made here are registered on the activation disposable, so each deactivation
            // tears them down and the next activation recreates them.
            this.WhenActivated(disposable =>
            {
                this.Bind(ViewModel, vm => vm.ProductLoadingImage, v => v.ProductLoadingImage.Source)
                    .DisposeWith(disposable);
                this.Bind(ViewModel, vm => vm.ConnectingToRobotTitle, v => v.ConnectingToRobotTitle.Text)
                    .DisposeWith(disposable);
                this.Bind(ViewModel, vm => vm.IsAnimating, v => v.ProgressCirclePulses.Animate)
                    .DisposeWith(disposable);
            });
        }

        /// <summary>
        /// Constant key required by IDurableWizardView; it matches the class name.
        /// </summary>
        public string PageKey => "ConnectingToRobotLoadingView";
    }
}
