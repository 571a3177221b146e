/*
 * Entry that adds a bindable StrokeColor, transparent by default.
 */
using Xamarin.Forms;

namespace Obroria.Controls
{
    public class RoundedClearEntry : Entry
    {
        public static readonly BindableProperty StrokeColorProperty = BindableProperty.Create(nameof(StrokeColor), typeof(Color), typeof(RoundedClearEntry), Color.Transparent, BindingMode.TwoWay);

        public Color StrokeColor
        {
            get => (Color)GetValue(StrokeColorProperty);
            set
            {
                SetValue(StrokeColorProperty, value);
                // Raises a second change notification, even for an unchanged value. It runs only
                // when this setter is used, not for bindings or direct SetValue calls.
                OnPropertyChanged(nameof(StrokeColor));
            }
        }

        public RoundedClearEntry()
        {
        }
    }
}
