/*
 * Code-behind for a schedule-editing page whose generic base ties it to
 * AirEditSchedulePageViewModel. The class is partial, so its XAML-generated other half supplies
 * InitializeComponent and the named controls.
 */
using System.Reactive;
using Obroria.Ui.ProductControl.Scheduling.FanSpeed;
using Obroria.Ui.ProductControl.Scheduling.Lighting;
using ReactiveUI;
using ReactiveUI.XamForms;
using Splat;
using Syncfusion.XForms.MaskedEdit;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Obroria.Ui.Common.Loading;
using Obroria.Ui.ProductControl.Common;
using Xamarin.Essentials;
using static Obroria.Ui.ProductControl.Scheduling.AirEditSchedulePageViewModel;
using Obroria.RobotCore;

namespace Obroria.Ui.ProductControl.Scheduling
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AirEditSchedulePage : ObroriaContentPage<AirEditSchedulePageViewModel>
    {
        private readonly IAnalyticsService _analyticsService;
        public AirEditSchedulePage()
        {
            // Builds the page's controls from the XAML compiled at build time. Until this runs,
            // any named control is still null, so code that reads them must come after it.
            InitializeComponent();
        }

        const uint OPTIONS_UPDATE_ANIMATION_DURATION = 300;
    }
}
