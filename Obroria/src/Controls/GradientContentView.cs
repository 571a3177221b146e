/*
 * Holds the four bindable settings a renderer reads to paint a gradient background. The class
 * draws nothing itself and reacts to no property change.
 */
using Xamarin.Forms;

namespace Obroria.Controls
{
    /// <summary>
    /// A content view whose background runs from GradientStartColor to GradientEndColor along
    /// Direction (drawn by the platform renderer).
    /// </summary>
    public class GradientContentView : ContentView
    {
        public static readonly BindableProperty GradientStartColorProperty = BindableProperty.Create(nameof(GradientStartColor), typeof(Color), typeof(GradientContentView), Color.Default);
        public static readonly BindableProperty GradientEndColorProperty = BindableProperty.Create(nameof(GradientEndColor), typeof(Color), typeof(GradientContentView), Color.Default);
        /// <summary>
        /// Defaults to Vertical, so a view that sets only the two colours gets a vertical gradient.
        /// </summary>
        public static readonly BindableProperty DirectionProperty = BindableProperty.Create(nameof(Direction), typeof(GradientDirection), typeof(GradientContentView), GradientDirection.Vertical);
        /// <summary>
        /// The default is written as 0d because a bindable property's default must match its
        /// declared type, double. A plain 0 would be an int and fail when the property is created.
        /// </summary>
        public static readonly BindableProperty CornerRadiusProperty = BindableProperty.Create(nameof(CornerRadius), typeof(double), typeof(GradientContentView), 0d);

        public Color GradientStartColor
        {
            get => (Color)GetValue(GradientStartColorProperty);
            set => SetValue(GradientStartColorProperty, value);
        }

        public Color GradientEndColor
        {
            get => (Color)GetValue(GradientEndColorProperty);
            set => SetValue(GradientEndColorProperty, value);
        }

        public GradientDirection Direction
        {
            get => (GradientDirection)GetValue(DirectionProperty);
            set => SetValue(DirectionProperty, value);
        }

        public double CornerRadius
        {
            get => (double)GetValue(CornerRadiusProperty);
            set => SetValue(CornerRadiusProperty, value);
        }
    }
}
