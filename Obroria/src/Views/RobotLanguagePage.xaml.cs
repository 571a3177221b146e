/*
 * Page where the user picks a robot language from a picker and applies it with a button, backed by
 * a RobotLanguageViewModel. Each binding and subscription is created on activation and disposed
 * together when the page deactivates, so they are rebuilt on every activation.
 */
using System;
using System.Reactive.Disposables;
using Obroria.Controls;
using Obroria.Ui;
using Obroria.ViewModels;
using ReactiveUI;
using ReactiveUI.XamForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obroria.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RobotLanguagePage : ReactiveObroriaContentPage<RobotLanguageViewModel>
    {
        public RobotLanguagePage(RobotLanguageViewModel viewModel)
        {
            InitializeComponent();
            // ViewModel must be set before activation, since the bindings below read it.
            ViewModel = viewModel;

            this.WhenActivated(disposable =>
            {
                this
                    .OneWayBind(
                        ViewModel,
                        vm => vm.AvailableLanguages,
                        v => v.RobotLanguagePicker.ItemsSource)
                    .DisposeWith(disposable);
                // Two-way, so a picker choice writes back into SelectedLanguage.
                this
                    .Bind(
                        ViewModel,
                        vm => vm.SelectedLanguage,
                        v => v.RobotLanguagePicker.SelectedItem)
                    .DisposeWith(disposable);
                this
                    .Bind(
                        ViewModel,
                        vm => vm.ErrorMessage,
                        v => v.ErrorLabel.Text)
                    .DisposeWith(disposable);
                this
                    .Bind(
                        ViewModel,
                        vm => vm.ErrorMessageVisible,
                        v => v.ErrorLabel.IsVisible)
                    .DisposeWith(disposable);
                // Runs UpdateLanguageCommand on each Clicked event of the button.
                this
                    .BindCommand(
                        ViewModel,
                        vm => vm.UpdateLanguageCommand,
                        v => v.UpdateLanguageButton,
                        nameof(Button.Clicked))
                    .DisposeWith(disposable);
                // The enabled state comes from the view model's own property rather than the
                // command's CanExecute.
                this
                    .Bind(
                        ViewModel,
                        vm => vm.UpdateLanguageButtonEnabled,
                        v => v.UpdateLanguageButton.IsEnabled)
                    .DisposeWith(disposable);
                // Subscribing with no handlers ignores every value; the subscription lasts only
                // while the page is active.
                viewModel
                    .ConnectedDeviceObservable
                    .Subscribe()
                    .DisposeWith(disposable);
            });
        }
    }
}
