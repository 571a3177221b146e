/*
 * Replaces a stack layout's spacing, margin and padding with narrow-screen values when the app's
 * main page is no wider than AdaptiveMaxWidth. Both the shared property-changed callback and each
 * size allocation run SetMargin and then SetSpacing. As a result, the values follow binding
 * changes and are re-evaluated after layout. Both setters return early when there is no
 * application or main page.
 */
using Xamarin.Forms;

namespace Obroria.Controls
{
    public class AdaptiveStackLayout : StackLayout
    {
        /// <summary>
        /// Int spacing for narrow pages; the default 0 counts as not set and leaves Spacing alone.
        /// </summary>
        public static readonly BindableProperty AdaptiveSpacingProperty =
            BindableProperty.CreateAttached(
                propertyName: "AdaptiveSpacing",
                returnType: typeof(int),
                declaringType: typeof(AdaptiveButton),
                defaultValue: 0,
                defaultBindingMode: BindingMode.OneWay,
                propertyChanged: OnAdaptivePropertyChanged);

        public int AdaptiveSpacing
        {
            get { return (int)GetValue(AdaptiveSpacingProperty); }
            set { SetValue(AdaptiveSpacingProperty, value); }
        }

        public static readonly BindableProperty AdaptiveMarginProperty =
            BindableProperty.CreateAttached(
                propertyName: "AdaptiveMargin",
                returnType: typeof(Thickness),
                declaringType: typeof(AdaptiveButton),
                defaultValue: new Thickness(0),
                defaultBindingMode: BindingMode.OneWay,
                propertyChanged: OnAdaptivePropertyChanged);

        public Thickness AdaptiveMargin
        {
            get { return (Thickness)GetValue(AdaptiveMarginProperty); }
            set { SetValue(AdaptiveMarginProperty, value); }
        }

        public static readonly BindableProperty AdaptivePaddingProperty =
            BindableProperty.CreateAttached(
                propertyName: "AdaptivePadding",
                returnType: typeof(Thickness),
                declaringType: typeof(AdaptiveButton),
                defaultValue: new Thickness(0),
                defaultBindingMode: BindingMode.OneWay,
                propertyChanged: OnAdaptivePropertyChanged);

        public Thickness AdaptivePadding
        {
            get { return (Thickness)GetValue(AdaptivePaddingProperty); }
            set { SetValue(AdaptivePaddingProperty, value); }
        }

        /// <summary>
        /// Inclusive limit: at the default 320, a 320-wide page gets the adaptive values.
        /// </summary>
        public static readonly BindableProperty AdaptiveMaxWidthProperty =
            BindableProperty.CreateAttached(
                propertyName: "AdaptiveMaxWidth",
                returnType: typeof(double),
                declaringType: typeof(AdaptiveButton),
                defaultValue: 320.0,
                defaultBindingMode: BindingMode.OneWay,
                propertyChanged: OnAdaptivePropertyChanged);

        public double AdaptiveMaxWidth
        {
            get { return (double)GetValue(AdaptiveMaxWidthProperty); }
            set { SetValue(AdaptiveMaxWidthProperty, value); }
        }

        /// <summary>
        /// A change to any one adaptive property reapplies spacing, margin and padding, since all
        /// four properties share this callback.
        /// </summary>
        private static void OnAdaptivePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (AdaptiveStackLayout)bindable;

            control.SetMargin();
            control.SetSpacing();
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            SetMargin();
            SetSpacing();
        }

        /// <summary>
        /// Spacing can't be set to 0 this way: because 0 is the off value, an AdaptiveSpacing of 0
        /// keeps the layout's own spacing on narrow pages too.
        /// </summary>
        private void SetSpacing()
        {
            var mainPage = Application.Current?.MainPage;
            if (mainPage == null)
            {
                return;
            }

            // An unmeasured page fails the >= 0 test below, so Spacing stays as it is until a
            // later allocation.
            var width = mainPage.Width;

            if (width >= 0 && width <= AdaptiveMaxWidth && AdaptiveSpacing != 0)
            {
                Spacing = AdaptiveSpacing;
            }
        }

        /// <summary>
        /// Nothing here puts back the earlier margin and padding when the page later widens past
        /// the limit.
        /// </summary>
        private void SetMargin()
        {
            var mainPage = Application.Current?.MainPage;
            if (mainPage == null)
            {
                return;
            }

            var width = mainPage.Width;  

            // The -1 width before layout is skipped here. The zero defaults for margin and
            // padding clear any values set directly on the layout on narrow screens.
            if(width >= 0 && width <= AdaptiveMaxWidth)
            {
                Margin = AdaptiveMargin;
                Padding = AdaptivePadding;
            }
        }
    }
}
