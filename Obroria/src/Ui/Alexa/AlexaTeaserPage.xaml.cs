using System;
using System.Threading.Tasks;
using ReactiveUI;
using System.Reactive.Disposables;
using Obroria.Controls;
using System.Reactive.Linq;
using Xamarin.Essentials;
using Xamarin.Forms.Xaml;
using Xamarin.Forms;

namespace Obroria.Ui.Alexa
{
    /// <summary>
    /// Page to allow the user to connect their account with alexa. This class
    /// identifies when the user is done with authenticating in the broswer,
    /// as well as confirming if the Carpet Cleaner at the time already has a identified name.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AlexaTeaserPage : ReactiveObroriaContentPage<AlexaTeaserViewModel>, IAppStateAware
    {
        /// <summary>
        /// Default constructor.
        /// </summary>
        /// <param name="viewModel"></param>
        public AlexaTeaserPage(AlexaTeaserViewModel viewModel)
        {
            InitializeComponent();
            ViewModel = viewModel;

            // All bindings and subscriptions are disposed when the page deactivates and are
            // recreated on the next activation.
            this.WhenActivated(disposable =>
            {
                this.Bind(ViewModel, vm => vm.InstallOrConnectButtonText, v => v.InstallOrConnectButton.Text).DisposeWith(disposable);
                this.Bind(ViewModel, vm => vm.ShowSkipButton, v => v.SkipButton.IsVisible).DisposeWith(disposable);
                this.BindCommand(ViewModel, vm => vm.InstallOrConnectCommand, v => v.InstallOrConnectButton).DisposeWith(disposable);
                this.BindCommand(ViewModel, vm => vm.SkipCommand, v => v.SkipButton).DisposeWith(disposable);
                // Subscribing with no handler keeps the observable running while the page is
                // active, so any work it does runs only then.
                ViewModel.CurrentThingNameObservable.Subscribe().DisposeWith(disposable);
            });
        }

        public void OnResumeApplicationAsync()
        {
            // Resume does not wait for the link to finish. ConnectToAlexa runs on the thread pool,
            // off the UI thread.
            Task.Factory.StartNew(async () => await ViewModel.ConnectToAlexa());
        }

        public void OnSleepApplicationAsync()
        {
        }
    }
}
