/*
 * Shows a caller-supplied StopModalContent inside a popup and records an analytics event when the
 * popup is closed. The constructor only stores the analytics service and attaches the content; all
 * closing behaviour comes from the base popup.
 */
using Obroria.Controls;
using Obroria.RobotCore;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obroria.Ui.ProductControl
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [ContentProperty(nameof(StopModalContent))]
    public partial class StopModalPage : ObroriaPopup
    {
        private readonly IAnalyticsService _analyticsService;

        public StopModalPage(StopModalContent stopContent, IAnalyticsService analyticsService)
        {
            InitializeComponent();
            _analyticsService = analyticsService;
            PopupContent = stopContent;
        }

        public override void ClosePopup(object sender, System.EventArgs e)
        {
            // The base close runs first, so if it throws, no event is tracked.
            base.ClosePopup(sender, e);
            _analyticsService.TrackEvent(AnalyticsConstants.ProductControlPage.PageName, AnalyticsConstants.ProductControlPage.StopButtonModalClose);
        }
    }
}
