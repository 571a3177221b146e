/*
 * Shows a supplied filter-info content view inside a popup and records an analytics event each
 * time the popup is closed through ClosePopup.
 */
using System;
using System.Reactive.Disposables;
using Obroria.VeldeNex;
using Obroria.Controls;
using Obroria.RobotCore;
using Obroria.Ui.ProductControl;
using NLog;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obroria.Ui.ProductControl
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [ContentProperty("FilterInfoModalContent")]
    public partial class FilterInfoModalPage : ObroriaPopup
    {
        private readonly IAnalyticsService _analyticsService;
        private readonly IAppStore _store;

        public FilterInfoModalPage(FilterInfoModalContent filterInfoContent, IAnalyticsService analyticsService, IAppStore store)
        {
            InitializeComponent();
            _analyticsService = analyticsService;
            _store = store;
            // The caller's content becomes the popup's body; it is assigned after
            // InitializeComponent so the XAML-built page exists first.
            PopupContent = filterInfoContent;
        }

        public override void ClosePopup(object sender, EventArgs e)
        {
            // The base close logic runs first, then the close event is recorded under the product
            // control page name.
            base.ClosePopup(sender, e);
            _analyticsService.TrackEvent(AnalyticsConstants.ProductControlPage.PageName, AnalyticsConstants.ProductControlPage.FilterInfoModalClose);
        }
    }
}
