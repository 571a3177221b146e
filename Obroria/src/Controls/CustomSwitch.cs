/*
 * Carries two track colours as bindable properties for a platform renderer to apply. There is no
 * logic here, only defaults: cyan when on and gray when off.
 */
using Xamarin.Forms;

namespace Obroria.Controls
{
    /// <summary>
    /// A switch whose track the platform renderer colours with SwitchOnColor or SwitchOffColor.
    /// </summary>
    public class CustomSwitch : Switch
    {
        /// <summary>
        /// Both defaults come from ObroriaColor, so a switch with neither colour set uses the app's
        /// cyan when on and gray when off.
        /// </summary>
        public static readonly BindableProperty SwitchOnColorProperty = BindableProperty.Create(nameof(SwitchOnColor), typeof(Color), typeof(CustomSwitch), ObroriaColor.Cyan);
        public static readonly BindableProperty SwitchOffColorProperty = BindableProperty.Create(nameof(SwitchOffColor), typeof(Color), typeof(CustomSwitch), ObroriaColor.Gray);

        public Color SwitchOnColor
        {
            get => (Color)GetValue(SwitchOnColorProperty);
            set => SetValue(SwitchOnColorProperty, value);
        }

        public Color SwitchOffColor
        {
            get => (Color)GetValue(SwitchOffColorProperty);
            set => SetValue(SwitchOffColorProperty, value);
        }
    }
}
