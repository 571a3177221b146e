using Obroria.RobotCore;
using Obroria.Ui;
using Obroria.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obroria.Views
{
    /// <summary>Defines the spinner page.</summary>
    /// <seealso cref="ObroriaContentPage{TViewModel}" />
    public partial class SpinnerPage : ObroriaContentPage<SpinnerViewModel>
    {
        /// <summary>The analytics service</summary>
        readonly IAnalyticsService _analyticsService;

        /// <summary>Initializes a new instance of the <see cref="SpinnerPage"/> class.</summary>
        public SpinnerPage(IAnalyticsService analyticsService)
        {
            // Builds the XAML tree; the LoadingSpinner field stays unset until this call returns.
            InitializeComponent();
            _analyticsService = analyticsService;
        }

        /// <summary>When overridden, allows application developers to customize behavior immediately prior to the <see cref="P:Xamarin.Forms.Element.IsVisible" /> property becoming <see langword="true"/>.</summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Runs on every appearance, not once per page instance, so returning to this page
            // records another page view.
            _analyticsService.TrackPageView(AnalyticsConstants.SpinnerPage.PageName);
        }
    }
}
