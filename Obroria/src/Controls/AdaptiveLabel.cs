/*
 * Swaps in a different font size for a label when the app's main page is at most AdaptiveMaxWidth
 * wide. Changing either bindable property, or any size allocation of the label, runs SetFontSize.
 * SetFontSize reads the page width at that moment and writes FontSize only when the width is
 * inside the limit.
 */
using Xamarin.Forms;

namespace Obroria.Controls
{
    public class AdaptiveLabel : Label
    {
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
        /// Inclusive limit: with the default 320, a 320-wide page gets AdaptiveFontSize and a
        /// 321-wide one keeps the label's own size.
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

        private static void OnAdaptivePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (AdaptiveLabel)bindable;

            control.SetFontSize();
        }

        /// <summary>
        /// Rechecks after every layout, so a font size bound before the page was measured is
        /// applied once the page has a width.
        /// </summary>
        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            SetFontSize();
        }

        private void SetFontSize()
        {
            // A missing application or page becomes -1, and the strict > 0 test skips it as well
            // as a page of zero width.
            var width = Application.Current?.MainPage?.Width ?? -1;

            if (width > 0 && width <= AdaptiveMaxWidth)
            {
                FontSize = AdaptiveFontSize;
            }
        }
    }
}
