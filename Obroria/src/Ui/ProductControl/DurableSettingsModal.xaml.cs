/*
 * Shows a DurableSettingsContentView inside an ObroriaPopup. When the popup is closed through
 * ClosePopup, it also records an analytics event.
 */
using System;
using Obroria.ViewModels;
using Xamarin.Forms;
using Obroria.Controls;
using Obroria.RobotCore;
using Xamarin.Forms.Xaml;

namespace Obroria.Ui.ProductControl
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DurableSettingsModal : ObroriaPopup
    {
        private readonly IAnalyticsService _analyticsService;
        public DurableSettingsModal( DurableSettingsContentView alertContent, IAnalyticsService analyticsService)
        {
            InitializeComponent();
            _analyticsService = analyticsService;
            // The caller supplies the content view, and it becomes the popup's body.
            PopupContent = alertContent;
        }

        public override void ClosePopup(object sender, EventArgs e)
        {
            base.ClosePopup(sender, e);
            // Runs after the base close and records the durable-settings-closed event under the
            // durable settings page.
            _analyticsService.TrackEvent(AnalyticsConstants.ProductControl.DurableSettingsPage,
                                         AnalyticsConstants.ProductControl.DurableSettingsClosed);
        }
    }
}
