/*
 * Defines the bindable properties a platform renderer reads to draw the picker's border and image.
 * The class draws nothing itself. ShowError is the only property with logic: its change callback
 * overwrites BorderColor.
 */
using Xamarin.Forms;

namespace Obroria.Controls
{
    /// <summary>
    /// A picker drawn with a rounded border and an optional drop-down image by the platform renderer.
    /// ShowError switches the border to red.
    /// </summary>
    public class CustomPicker : Picker
    {
        /// <summary>
        /// Transparent by default, so no border shows until a colour is set or ShowError turns on.
        /// </summary>
        public static readonly BindableProperty BorderColorProperty = BindableProperty.Create(nameof(BorderColor), typeof(Color), typeof(CustomPicker), Color.Transparent);
        public static readonly BindableProperty BorderWidthProperty = BindableProperty.Create(nameof(BorderWidth), typeof(int), typeof(CustomPicker), 0);
        /// <summary>
        /// The default must be the double literal 0d. Forms requires the default to match the
        /// declared type, and an int 0 would be rejected.
        /// </summary>
        public static readonly BindableProperty CornerRadiusProperty = BindableProperty.Create(nameof(CornerRadius), typeof(double), typeof(CustomPicker), 0d);
        /// <summary>
        /// Defaults to an empty string rather than null.
        /// </summary>
        public static readonly BindableProperty ImageProperty = BindableProperty.Create(nameof(Image), typeof(string), typeof(CustomPicker), string.Empty);
        public static readonly BindableProperty ImageMarginRightProperty = BindableProperty.Create(nameof(ImageMarginRight), typeof(int), typeof(CustomPicker), 0);
        /// <summary>
        /// Turning ShowError on sets BorderColor to red. Turning it off sets BorderColor to
        /// Transparent, not back to any earlier colour. For example, a blue border that goes
        /// through an error and is cleared ends up invisible. A BorderColor set while ShowError is
        /// on replaces the red.
        /// </summary>
        public static readonly BindableProperty ShowErrorProperty = BindableProperty.Create(nameof(ShowError), typeof(bool), typeof(CustomPicker), false,
            propertyChanged: (b, o, n) => ((CustomPicker)b).BorderColor = (bool)n ? ObroriaColor.Red : Color.Transparent);

        public Color BorderColor
        {
            get => (Color)GetValue(BorderColorProperty);
            set => SetValue(BorderColorProperty, value);
        }

        public int BorderWidth
        {
            get => (int)GetValue(BorderWidthProperty);
            set => SetValue(BorderWidthProperty, value);
        }

        public double CornerRadius
        {
            get => (double)GetValue(CornerRadiusProperty);
            set => SetValue(CornerRadiusProperty, value);
        }

        public string Image
        {
            get => (string)GetValue(ImageProperty);
            set => SetValue(ImageProperty, value);
        }

        public int ImageMarginRight
        {
            get => (int)GetValue(ImageMarginRightProperty);
            set => SetValue(ImageMarginRightProperty, value);
        }

        public bool ShowError
        {
            get => (bool)GetValue(ShowErrorProperty);
            set => SetValue(ShowErrorProperty, value);
        }
    }
}
