/*
 * Applies small-screen overrides to a button's font size, height and width whenever the app's main
 * page is no wider than AdaptiveMaxWidth. Each of the four bindable properties sends its change to
 * one shared callback that reapplies all three settings. OnSizeAllocated reapplies font size and
 * height after each layout pass, so values set before the page is measured take effect once it has
 * a width. Once applied, nothing here puts back the button's earlier FontSize, HeightRequest or
 * WidthRequest if the page later grows past the limit.
 */
using Xamarin.Forms;

namespace Obroria.Controls
{
    public class AdaptiveButton : Button
    {
        /// <summary>
        /// Font size used on narrow pages; 12 unless set.
        /// </summary>
        public static readonly BindableProperty AdaptiveFontSizeProperty =
            BindableProperty.CreateAttached(
                propertyName: "AdaptiveFontSize",
                returnType: typeof(double),
                declaringType: typeof(AdaptiveButton),
                defaultValue: 12.0,
                defaultBindingMode: BindingMode.OneWay,
                propertyChanged: OnAdaptivePropertyChanged);

        public double AdaptiveFontSize
        {
            get { return (double)GetValue(AdaptiveFontSizeProperty); }
            set { SetValue(AdaptiveFontSizeProperty, value); }
        }

        /// <summary>
        /// Inclusive page-width limit: with the default 320, a 300-wide page gets the adaptive
        /// values and a 400-wide page keeps the button's own.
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

        public static readonly BindableProperty AdaptiveHeightProperty =
            BindableProperty.CreateAttached(
                propertyName: "AdaptiveHeight",
                returnType: typeof(double),
                declaringType: typeof(AdaptiveButton),
                defaultValue: 50.0,
                defaultBindingMode: BindingMode.OneWay,
                propertyChanged: OnAdaptivePropertyChanged);

        public double AdaptiveHeight
        {
            get { return (double)GetValue(AdaptiveHeightProperty); }
            set { SetValue(AdaptiveHeightProperty, value); }
        }

        /// <summary>
        /// The default 0 means no width override, because SetWidth only acts on values above zero.
        /// </summary>
        public static readonly BindableProperty AdaptiveWidthProperty =
            BindableProperty.CreateAttached(
                propertyName: "AdaptiveWidth",
                returnType: typeof(double),
                declaringType: typeof(AdaptiveButton),
                defaultValue: 0.0,
                defaultBindingMode: BindingMode.OneWay,
                propertyChanged: OnAdaptivePropertyChanged);

        public double AdaptiveWidth
        {
            get { return (double)GetValue(AdaptiveWidthProperty); }
            set { SetValue(AdaptiveWidthProperty, value); }
        }

        /// <summary>
        /// Runs when any of the four adaptive properties changes, so changing only the limit also
        /// re-evaluates font size, height and width against the current page width.
        /// </summary>
        private static void OnAdaptivePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (AdaptiveButton)bindable;

            control.SetFontSize();
            control.SetHeight();
            control.SetWidth();
        }

        /// <summary>
        /// Width is not reapplied here, so WidthRequest only changes when one of the adaptive
        /// properties changes.
        /// </summary>
        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            SetFontSize();
            SetHeight();
        }

        private void SetFontSize()
        {
            var width = Application.Current.MainPage?.Width ?? -1;

            // Before the page is laid out its Width is -1; that case is skipped here, and
            // small-screen values follow once the page has a real size.
            if (width >= 0 && width <= AdaptiveMaxWidth)
            {
                FontSize = AdaptiveFontSize;
            }
        }

        private void SetHeight()
        {
            var width = Application.Current.MainPage?.Width ?? -1;

            if (width >= 0 && width <= AdaptiveMaxWidth)
            {
                HeightRequest = AdaptiveHeight;
            }
        }

        private void SetWidth()
        {
            var width = Application.Current.MainPage?.Width ?? -1;

            // Only a positive AdaptiveWidth is written, which keeps the 0 default from forcing a
            // zero-width request.
            if (width <= AdaptiveMaxWidth && AdaptiveWidth > 0)
            {
                WidthRequest = AdaptiveWidth;
            }
        }
    }
}
