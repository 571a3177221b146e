/*
 * A StackLayout that carries five boolean layout flags as bindable properties, covering Android
 * toolbar and status bar padding, top and bottom safe-area padding, and a navigation bar margin.
 * The class only stores these flags and does nothing with them itself. Four of them default to
 * true and AddNavBarMargin defaults to false. Every one is registered with MainStackLayout as its
 * owner and with a two-way default binding mode.
 */
using Xamarin.Forms;

namespace Obroria.Controls
{
    public class MainStackLayout : StackLayout
    {
        /// <summary>
        /// Registered through CreateAttached rather than Create. The instance property below reads
        /// and writes it through GetValue and SetValue, so styles, bindings and XAML setters all
        /// see the same stored value.
        /// </summary>
        public static readonly BindableProperty AndroidUsesToolBarPaddingProperty =
           BindableProperty.CreateAttached(
               nameof(AndroidUsesToolBarPadding), typeof(bool), typeof(MainStackLayout), true, BindingMode.TwoWay);
        public bool AndroidUsesToolBarPadding
        {
            get => (bool)GetValue(AndroidUsesToolBarPaddingProperty);
            set => SetValue(AndroidUsesToolBarPaddingProperty, value);
        }

        public static readonly BindableProperty AndroidUsesStatusBarPaddingProperty =
          BindableProperty.CreateAttached(
              nameof(AndroidUsesStatusBarPadding), typeof(bool), typeof(MainStackLayout), true, BindingMode.TwoWay);
        public bool AndroidUsesStatusBarPadding
        {
            get => (bool)GetValue(AndroidUsesStatusBarPaddingProperty);
            set => SetValue(AndroidUsesStatusBarPaddingProperty, value);
        }

        public static readonly BindableProperty UsesTopSafePaddingProperty =
            BindableProperty.CreateAttached(
                nameof(UsesTopSafePadding), typeof(bool), typeof(MainStackLayout), true, BindingMode.TwoWay);
        public bool UsesTopSafePadding
        {
            get => (bool)GetValue(UsesTopSafePaddingProperty);
            set => SetValue(UsesTopSafePaddingProperty, value);
        }

        public static readonly BindableProperty UsesBottomSafeAreaPaddingProperty =
            BindableProperty.CreateAttached(
                nameof(UsesBottomSafeAreaPadding), typeof(bool), typeof(MainStackLayout), true, BindingMode.TwoWay);
        public bool UsesBottomSafeAreaPadding
        {
            get => (bool)GetValue(UsesBottomSafeAreaPaddingProperty);
            set => SetValue(UsesBottomSafeAreaPaddingProperty, value);
        }

        /// <summary>
        /// Unlike the other four flags, this one is off unless it is set.
        /// </summary>
        public static readonly BindableProperty AddNavBarMarginProperty =
            BindableProperty.CreateAttached(
                nameof(AddNavBarMargin), typeof(bool), typeof(MainStackLayout), false, BindingMode.TwoWay);
        public bool AddNavBarMargin
        {
            get => (bool)GetValue(AddNavBarMarginProperty);
            set => SetValue(AddNavBarMarginProperty, value);
        }
    }
}
