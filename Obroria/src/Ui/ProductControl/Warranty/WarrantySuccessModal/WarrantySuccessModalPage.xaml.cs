/*
 * Shows a WarrantySuccessModalContent in a popup and, on close, tracks that the registration
 * success modal was dismissed, under the warranty settings page.
 */
using System;
using Obroria.Controls;
using Obroria.RobotCore;
using Xamarin.Forms.Xaml;

namespace Obroria.Ui.ProductControl.Warranty.WarrantySuccessModal
{
    public partial class WarrantySuccessModalPage : ObroriaPopup
    {
        private readonly IAnalyticsService _analyticsService;

        public WarrantySuccessModalPage(WarrantySuccessModalContent content, IAnalyticsService analyticsService)
        {
            InitializeComponent();
            _analyticsService = analyticsService;
            PopupContent = content;
        }

        public override void ClosePopup(object sender, EventArgs e)
        {
            // The popup closes before the event is tracked, in the same order as the stop modal.
            base.ClosePopup(sender, e);
            _analyticsService.TrackEvent(AnalyticsConstants.WarrantySettings.WarrantySettingsPage, AnalyticsConstants.WarrantySettings.RegisterRobotSuccessModalClosed);
        }
    }
}
