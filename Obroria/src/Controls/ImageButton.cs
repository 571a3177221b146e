/*
 * Composes an Image and a Label in a horizontal StackLayout. The button's own bindable properties
 * are forwarded to them through bindings whose source is the button itself. Setting ImageSource,
 * Text, colours, font, image size or spacing on the button therefore updates the inner views,
 * whatever BindingContext the button has. The child views are built once in the constructor and
 * never replaced.
 */
using Xamarin.Forms;

namespace Obroria.Controls
{
    /// <summary>
    /// An image beside a text, as one tappable view (its users add the tap gesture).
    /// </summary>
    public class ImageButton : ContentView
    {
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(ImageButton));
        public static readonly BindableProperty TextColorProperty = BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(ImageButton), Color.Default);
        public static readonly BindableProperty FontFamilyProperty = BindableProperty.Create(nameof(FontFamily), typeof(string), typeof(ImageButton));
        /// <summary>
        /// Evaluated once, when the type is initialised, from the platform's Default named size for
        /// a Label.
        /// </summary>
        public static readonly BindableProperty FontSizeProperty = BindableProperty.Create(nameof(FontSize), typeof(double), typeof(ImageButton), Device.GetNamedSize(NamedSize.Default, typeof(Label)));
        public static readonly BindableProperty ImageSourceProperty = BindableProperty.Create(nameof(ImageSource), typeof(ImageSource), typeof(ImageButton));
        /// <summary>
        /// -1 for both image dimensions means no size request, so the image keeps its natural size
        /// until a width or height is set.
        /// </summary>
        public static readonly BindableProperty ImageWidthProperty = BindableProperty.Create(nameof(ImageWidth), typeof(double), typeof(ImageButton), -1d);
        public static readonly BindableProperty ImageHeightProperty = BindableProperty.Create(nameof(ImageHeight), typeof(double), typeof(ImageButton), -1d);
        /// <summary>
        /// Bound to the StackLayout's Spacing below, so it is the gap between the image and the
        /// label: 6 units by default.
        /// </summary>
        public static readonly BindableProperty ImageTextSeparationProperty = BindableProperty.Create(nameof(ImageTextSeparation), typeof(double), typeof(ImageButton), 6d);

        public ImageButton()
        {
            var image = new Image { VerticalOptions = LayoutOptions.Center };
            // source: this ties each binding to the control, not to the BindingContext. A view
            // model set as BindingContext on the button therefore does not redirect these links.
            image.SetBinding(Image.SourceProperty, new Binding(nameof(ImageSource), source: this));
            image.SetBinding(WidthRequestProperty, new Binding(nameof(ImageWidth), source: this));
            image.SetBinding(HeightRequestProperty, new Binding(nameof(ImageHeight), source: this));
            var label = new Label { VerticalOptions = LayoutOptions.Center };
            label.SetBinding(Label.TextProperty, new Binding(nameof(Text), source: this));
            label.SetBinding(Label.TextColorProperty, new Binding(nameof(TextColor), source: this));
            label.SetBinding(Label.FontFamilyProperty, new Binding(nameof(FontFamily), source: this));
            label.SetBinding(Label.FontSizeProperty, new Binding(nameof(FontSize), source: this));
            // Image first and label second, both centred vertically, so the image sits before the
            // text in the row.
            var stack = new StackLayout { Orientation = StackOrientation.Horizontal, Children = { image, label } };
            stack.SetBinding(StackLayout.SpacingProperty, new Binding(nameof(ImageTextSeparation), source: this));
            Content = stack;
        }

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public Color TextColor
        {
            get => (Color)GetValue(TextColorProperty);
            set => SetValue(TextColorProperty, value);
        }

        public string FontFamily
        {
            get => (string)GetValue(FontFamilyProperty);
            set => SetValue(FontFamilyProperty, value);
        }

        /// <summary>
        /// The converter lets XAML give FontSize as a named size such as Large, as well as a
        /// number.
        /// </summary>
        [TypeConverter(typeof(FontSizeConverter))]
        public double FontSize
        {
            get => (double)GetValue(FontSizeProperty);
            set => SetValue(FontSizeProperty, value);
        }

        public ImageSource ImageSource
        {
            get => (ImageSource)GetValue(ImageSourceProperty);
            set => SetValue(ImageSourceProperty, value);
        }

        public double ImageWidth
        {
            get => (double)GetValue(ImageWidthProperty);
            set => SetValue(ImageWidthProperty, value);
        }

        public double ImageHeight
        {
            get => (double)GetValue(ImageHeightProperty);
            set => SetValue(ImageHeightProperty, value);
        }

        public double ImageTextSeparation
        {
            get => (double)GetValue(ImageTextSeparationProperty);
            set => SetValue(ImageTextSeparationProperty, value);
        }
    }
}
