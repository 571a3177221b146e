/*
 * Code-behind for a XAML page that builds its compiled layout and reports a page view to an
 * injected analytics service whenever the page appears.
 */
using Obroria.RobotCore;
using Xamarin.Forms.Xaml;

namespace Obroria.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TestPage
    {
        private readonly IAnalyticsService _analyticsService;

        public TestPage(IAnalyticsService analyticsService)
        {
            InitializeComponent();
            _analyticsService = analyticsService;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // This runs on each appearance, so returning to the page logs another view.
            _analyticsService.TrackPageView(AnalyticsConstants.TestPage.PageName);
        }
    }
}
