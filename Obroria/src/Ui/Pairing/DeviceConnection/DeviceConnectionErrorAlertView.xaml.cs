/*
 * Hosts a DeviceConnectionErrorAlertContent inside an ObroriaPopup and steps the pairing wizard
 * back whenever the popup is dismissed, whether by the hardware back button or by ClosePopup.
 */
using System.CodeDom.Compiler;
using Obroria.VeldeNex;
using Obroria.Controls;
using Obroria.Redux.Actions;
using Obroria.RobotCore;
using Obroria.RobotCore.Pairing;
using Xamarin.Forms.Xaml;
using EventArgs = System.EventArgs;

namespace Obroria.Ui.Pairing.DeviceConnection
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class DeviceConnectionErrorAlertView : ObroriaPopup
	{
		private readonly IAnalyticsService _analyticsService;
        private readonly IAppStore _appStore;

		public DeviceConnectionErrorAlertView(DeviceConnectionErrorAlertContent alertContent, IAnalyticsService analyticsService, IAppStore appStore)
		{
			InitializeComponent();

			_analyticsService = analyticsService;
            _appStore = appStore;
            PopupContent = alertContent;
        }

        protected override bool OnBackButtonPressed()
        {
            // Moves the wizard back a step before the base handler runs; the base result is
            // returned unchanged, so ObroriaPopup decides whether the press is consumed.
            _appStore.Dispatch(new Redux.Actions.PairingWizard.Previous());
            return base.OnBackButtonPressed();
        }

        public override void ClosePopup(object sender, EventArgs e)
        {
            // Same wizard step back as the back button. The closed event is tracked only after the
            // base close has run.
            _appStore.Dispatch(new Redux.Actions.PairingWizard.Previous());

            base.ClosePopup(sender, e);
            _analyticsService.TrackEvent(AnalyticsConstants.Pairing.DeviceConnectionErrorAlertView, AnalyticsConstants.Pairing.DeviceConnectionErrorAlertViewClosed);
        }
    }
}
