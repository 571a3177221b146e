/*
 * Builds a tappable row from four bindable properties: Url, Image, Name and Icon. Child views bind
 * to the widget itself, so any BindingContext can be used. One tap recognizer on the whole widget
 * opens Url through Xamarin.Essentials' Launcher.
 */
using System;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Obroria.Controls
{
    /// <summary>
    /// A consumable's picture, name and arrow icon; a tap opens its Url in the browser.
    /// </summary>
    public class ConsumableWidget : ContentView
    {
        public static readonly BindableProperty UrlProperty = BindableProperty.Create(nameof(Url), typeof(string), typeof(ConsumableWidget));
        public static readonly BindableProperty ImageProperty = BindableProperty.Create(nameof(Image), typeof(ImageSource), typeof(ConsumableWidget));
        public static readonly BindableProperty NameProperty = BindableProperty.Create(nameof(Name), typeof(string), typeof(ConsumableWidget));
        public static readonly BindableProperty IconProperty = BindableProperty.Create(nameof(Icon), typeof(ImageSource), typeof(ConsumableWidget));

        public ConsumableWidget()
        {
            // Fixed at 60 by 60, so every row lines up whatever the size of the source picture.
            var image = new Xamarin.Forms.Image { HeightRequest = 60, WidthRequest = 60 };
            image.SetBinding(Xamarin.Forms.Image.SourceProperty, new Binding(nameof(Image), source: this));
            // StartAndExpand lets the name take up the free width, which pushes the arrow icon to
            // the right end.
            var name = new Label { VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.StartAndExpand, TextColor = Color.White };
            name.SetBinding(Label.TextProperty, new Binding(nameof(Name), source: this));
            var icon = new Xamarin.Forms.Image { VerticalOptions = LayoutOptions.Center };
            icon.SetBinding(Xamarin.Forms.Image.SourceProperty, new Binding(nameof(Icon), source: this));
            Content = new StackLayout { Orientation = StackOrientation.Horizontal, Children = { image, name, icon } };

            // Added to the ContentView itself, so a tap anywhere on the row counts, not just a tap
            // on the text or the icons.
            var tap = new TapGestureRecognizer();
            tap.Tapped += async (s, e) =>
            {
                // Nothing happens for a null or empty Url. Any other value must be an absolute
                // URI, because new Uri rejects a relative or malformed string.
                if (!string.IsNullOrEmpty(Url))
                    await Launcher.OpenAsync(new Uri(Url));
            };
            GestureRecognizers.Add(tap);
        }

        public string Url
        {
            get => (string)GetValue(UrlProperty);
            set => SetValue(UrlProperty, value);
        }

        public ImageSource Image
        {
            get => (ImageSource)GetValue(ImageProperty);
            set => SetValue(ImageProperty, value);
        }

        public string Name
        {
            get => (string)GetValue(NameProperty);
            set => SetValue(NameProperty, value);
        }

        public ImageSource Icon
        {
            get => (ImageSource)GetValue(IconProperty);
            set => SetValue(IconProperty, value);
        }
    }
}
