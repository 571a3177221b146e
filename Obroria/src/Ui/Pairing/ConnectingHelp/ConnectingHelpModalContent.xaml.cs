/*
 * Binds a help modal's view model to its XAML controls while the view is active: an OK command, a
 * title, three help texts and whether the third text is visible.
 */
using System.Reactive.Disposables;
using ReactiveUI;
using ReactiveUI.XamForms;
using Xamarin.Forms.Xaml;

namespace Obroria.Ui.Pairing.ConnectingHelp
{
    public partial class ConnectingHelpModalContent : ObroriaContentView<ConnectingHelpModalViewModel>
    {
        public ConnectingHelpModalContent(ConnectingHelpModalViewModel viewModel)
        {
            // This must run before the bindings, because it creates the named XAML controls that
            // they reference.
            InitializeComponent();

            ViewModel = viewModel;

            // The bindings are created on each activation and disposed on deactivation, so none
            // outlive the shown view.
            this.WhenActivated(disposable =>
            {
                this.BindCommand(ViewModel, vm => vm.OkCommand, v => v.OkButton)
                    .DisposeWith(disposable);
                this.Bind(ViewModel, vm => vm.Title, v => v.HelpTitle.Text)
                    .DisposeWith(disposable);
                this.Bind(ViewModel, vm => vm.HelpText1, v => v.HelpText1.Text)
                    .DisposeWith(disposable);
                this.Bind(ViewModel, vm => vm.HelpText2, v => v.HelpText2.Text)
                    .DisposeWith(disposable);
                this.Bind(ViewModel, vm => vm.HelpText3, v => v.HelpText3.Text)
                    .DisposeWith(disposable);
                // The third help text shows or hides according to the view model's flag.
                this.Bind(ViewModel, vm => vm.IsHelpText3Visible, v => v.HelpText3.IsVisible)
                    .DisposeWith(disposable);
            });
        }
    }
}
