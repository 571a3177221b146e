/*
 * Offline landing view that loads its XAML layout, then exposes the contact-us and try-again tap
 * recognizers as public read-only fields.
 */
using System.Reactive.Linq;
using Xamarin.Forms;

namespace Obroria.Ui.Landing
{
    public partial class LandingPageOfflineView : RelativeLayout
    {
        public readonly TapGestureRecognizer contactUsTapRecognizer;
        public readonly TapGestureRecognizer tryAgainTapRecognizer;

        public LandingPageOfflineView()
        {
            // This must run before the assignments below, because it creates the XAML-defined
            // gesture recognizers.
            InitializeComponent();
            contactUsTapRecognizer = ContactUsButtonGestureRecognizer;
            tryAgainTapRecognizer = TryAgainButtonGestureRecognizer;
        }
    }
}
