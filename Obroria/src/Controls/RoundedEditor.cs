/*
 * Adds a stroke colour and a corner radius to Editor as bindable properties; the class draws
 * nothing itself.
 */
using Xamarin.Forms;

namespace Obroria.Controls
{
    /// <summary>
    /// An editor with rounded corners and a stroke colour, drawn by the platform renderer.
    /// </summary>
    public class RoundedEditor : Editor
    {
        /// <summary>
        /// Binds two-way by default, so a binding that sets no mode also writes changes back to its
        /// source.
        /// </summary>
        public static readonly BindableProperty StrokeColorProperty = BindableProperty.Create(nameof(StrokeColor), typeof(Color), typeof(RoundedEditor), Color.Transparent, BindingMode.TwoWay);
        /// <summary>
        /// 0f matches the declared float type.
        /// </summary>
        public static readonly BindableProperty CornerRadiusProperty = BindableProperty.Create(nameof(CornerRadius), typeof(float), typeof(RoundedEditor), 0f);

        public Color StrokeColor
        {
            get => (Color)GetValue(StrokeColorProperty);
            set => SetValue(StrokeColorProperty, value);
        }

        public float CornerRadius
        {
            get => (float)GetValue(CornerRadiusProperty);
            set => SetValue(CornerRadiusProperty, value);
        }
    }
}
