/*
 * Code-behind for the pairing help popup. It loads its XAML, keeps the analytics service and sets
 * the supplied content as the popup body.
 */
using Obroria.Controls;
using Obroria.RobotCore;
using Obroria.Ui.Pairing.ConnectingHelp;
using Xamarin.Forms.Xaml;
namespace Obroria.Ui.Pairing.ConnectingHelp
{
    public partial class ConnectingHelpModalPage : ObroriaPopup
    {
        private readonly IAnalyticsService _analyticsService;

        public ConnectingHelpModalPage(IAnalyticsService analyticsService, ConnectingHelpModalContent content)
        {
            InitializeComponent();

            _analyticsService = analyticsService;
            PopupContent = content;
        }
    }
}
