/*
 * Wraps a supplied settings content view in a popup and records an analytics event each time the
 * popup is closed through ClosePopup.
 */
using System;
using Obroria.Controls;
using Obroria.RobotCore;
using Xamarin.Forms.Xaml;

namespace Obroria.Ui.ProductControlV2.Products.Air
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AirCareSettingsModal : ObroriaPopup
    {
        private readonly IAnalyticsService _analyticsService;

        public AirCareSettingsModal(AircareSettingsContentView alertContent,
                                    IAnalyticsService analyticsService)
        {
            InitializeComponent();
            _analyticsService = analyticsService;
            // The view built by the caller becomes the popup's body, assigned once
            // InitializeComponent has loaded the XAML.
            PopupContent = alertContent;
        }

        public override void ClosePopup(object sender, EventArgs e)
        {
            // The base close runs first, so the event is tracked only if that call returns without
            // throwing.
            base.ClosePopup(sender, e);

            _analyticsService.TrackEvent(AnalyticsConstants.ProductControl.DurableSettingsPage,
                                        AnalyticsConstants.ProductControl.DurableSettingsClosed);
        }
    }
}
