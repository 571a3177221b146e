/*
 * Shows or hides the shop-link container from a bindable flag, and exposes two tap recognizers
 * declared in the XAML so outside code can react to taps.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obroria.Ui.Landing
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LandingPageNoDevicesView : StackLayout
    {
        /// <summary>
        /// Defaults to false and binds one way, so the shop link starts hidden until a binding or
        /// setter supplies true.
        /// </summary>
        public static readonly BindableProperty ShopLinkContainerIsVisibleProperty
            = BindableProperty.Create(nameof(ShopLinkContainerIsVisible), typeof(bool), typeof(LandingPageNoDevicesView), false, BindingMode.OneWay);

        public bool ShopLinkContainerIsVisible
        {
            get => (bool)GetValue(ShopLinkContainerIsVisibleProperty);
            set => SetValue(ShopLinkContainerIsVisibleProperty, value);
        }

        public readonly TapGestureRecognizer ShopLinkTapRecognizer;
        public readonly TapGestureRecognizer AddProductTapRecognizer;

        public LandingPageNoDevicesView()
        {
            InitializeComponent();

            // The fields must be assigned after InitializeComponent, which creates these
            // XAML-named recognizers.
            ShopLinkTapRecognizer = LandingShopPopout;
            AddProductTapRecognizer = AddProductGestureRecognizer;

            // Applies the starting value, normally the default false; values set after
            // construction arrive through OnPropertyChanged.
            ShopLinkContainer.IsVisible = ShopLinkContainerIsVisible;
        }

        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            // Keeps the container's visibility in step with every later change of the bindable
            // property.
            if (propertyName == ShopLinkContainerIsVisibleProperty.PropertyName)
            {
                ShopLinkContainer.IsVisible = ShopLinkContainerIsVisible;
            }
        }
    }
}
