using Xamarin.Forms;

namespace Obroria.Controls
{
    /// <summary>
    /// An image the platform renderer tints with TintColor (Transparent leaves it untinted).
    /// </summary>
    public class TintableImage : Image
    {
        public static readonly BindableProperty TintColorProperty = BindableProperty.Create(nameof(TintColor), typeof(Color), typeof(TintableImage), Color.Transparent);

        public Color TintColor
        {
            get => (Color)GetValue(TintColorProperty);
            set => SetValue(TintColorProperty, value);
        }
    }
}
