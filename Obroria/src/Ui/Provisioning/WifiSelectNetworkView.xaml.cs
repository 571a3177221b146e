/*
 * Shows a list of Wi-Fi networks from its view model and forwards taps to it. Bindings for the
 * rescan and trouble gestures, the network list and the header text are created each time the view
 * activates and disposed when it deactivates.
 */
using System;
using System.Reactive;
using Obroria.Ui;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Obroria.Ui.Provisioning;
using Obroria.RobotCore.Wizard;
using ReactiveUI;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obroria.Ui.Provisioning
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WifiSelectNetworkView : ObroriaContentView<WifiSelectNetworkViewModel>, IDurableWizardView
    {
        public WifiSelectNetworkView(WifiSelectNetworkViewModel viewModel)
	{
		InitializeComponent ();
        ViewModel = viewModel;
        // Each binding is added to the activation disposable, so it is released when the view
        // deactivates.
        this.WhenActivated(disposable =>
            {
                this.BindCommand(this.ViewModel, 
                            vm => vm.ScanCommand,
                            v => v.RescanGesture
                ).DisposeWith(disposable);

                this.BindCommand(this.ViewModel, 
                            vm => vm.TroubleFindingNetworkCommand,
                            v => v.TroubleGesture
                ).DisposeWith(disposable);

                this.OneWayBind(
						this.ViewModel, 
						vm => vm.WifiNetworks,
						v => v.WifiNetworksListView.ItemsSource
				).DisposeWith(disposable);

				this.OneWayBind(
						this.ViewModel, 
						vm => vm.ConnectToHomeWifiText,
						v => v.ConnectToHomeWifiText.Text
                ).DisposeWith(disposable);
            });
		}

        public string PageKey => "WifiSelectNetworkView";

        /// <summary>
        /// The selection command runs only when the awaited CheckConnection returns true.
        /// </summary>
        async void OnItemTapped(object sender, ItemTappedEventArgs e)
		{
            if (e == null) return;
            var ssid = e.Item as Obroria.RobotCore.Api.Client.Models.Ssid;
            if (await ViewModel.CheckConnection()) ViewModel.NetworkSelectedCommand.Execute(ssid);
            // The tapped row is deselected whether or not the command ran.
            WifiNetworksListView.SelectedItem = null;
		}
    }
}
