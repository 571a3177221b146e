/*
 * Popup that hosts the finalizing error alert content and sends both the back button and the close
 * action through the content's HandleBack.
 */
using System;
using Obroria.Controls;
using Obroria.RobotCore;
using Obroria.RobotCore.Content.Models;
using Obroria.Ui.Pairing.DeviceConnection;
using Xamarin.Forms.Xaml;

namespace Obroria.Ui.Pairing.Finalizing.Alerts {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FinalizingErrorAlertView: ObroriaPopup {
        private readonly IAnalyticsService _analyticsService;
        private readonly FinalizingErrorAlertContentViewModel _alertViewModel;
        public FinalizingErrorAlertView(FinalizingErrorAlertContent alertContent, IAnalyticsService analyticsService) {
            InitializeComponent();
            _analyticsService = analyticsService;
            PopupContent = alertContent;
            // The view model comes from the supplied content, so popup and content share one
            // instance.
            _alertViewModel = alertContent.ViewModel;
        }
        protected override bool OnBackButtonPressed() {
            // HandleBack is started but not awaited, so the base result returns before it
            // finishes.
            _alertViewModel.HandleBack();
            return base.OnBackButtonPressed();
        }
        
        public override void ClosePopup(object sender, EventArgs e) {
            _alertViewModel.HandleBack();
            base.ClosePopup(sender, e);
            _analyticsService.TrackEvent(AnalyticsConstants.Pairing.FinalizingPage, AnalyticsConstants.Pairing.FinalizingErrorAlertClosed);
        }
    }
}
