/*
 * Code-behind for a Wi-Fi change success step of the durable wizard. On activation it binds the
 * view model's image to the image control in both directions and wires DoneButton's Clicked event
 * to DoneCommand, and it releases both when deactivated.
 */
using System.Reactive.Disposables;
using Obroria.VeldeNex;
using Obroria.RobotCore.Wizard;
using Obroria.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ReactiveUI;
using ReactiveUI.XamForms;

namespace Obroria.Ui.Pairing.Wifi
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WiFiChangedSuccessView : ObroriaContentView<WiFiChangedSuccessViewModel>, IDurableWizardView
    {
        
        public WiFiChangedSuccessView(WiFiChangedSuccessViewModel viewModel)
        {
            // This must run before the bindings, because it creates the named controls they use.
            InitializeComponent();
            ViewModel = viewModel;
            this.WhenActivated(disposable => {
                this.Bind(ViewModel, vm => vm.FinalizingCompleteImage, v => v.FinalizingCompleteImage.Source).DisposeWith(disposable);
                this.BindCommand(ViewModel, vm => vm.DoneCommand, v => v.DoneButton, nameof(DoneButton.Clicked)).DisposeWith(disposable);

            });
        }

        /// <summary>
        /// The key comes from the class name, so renaming the class changes the key.
        /// </summary>
        public string PageKey => nameof(WiFiChangedSuccessView);
    }
}
