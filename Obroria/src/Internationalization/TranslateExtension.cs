using System;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obroria.Internationalization
{
    /// <summary>
    /// {i18n:Translate key} in XAML: the string for Text from the app's string provider (the key
    /// itself until the provider is set), passed through Converter when one is given. The service
    /// provider is not used, so code may call ProvideValue(null).
    /// </summary>
    [ContentProperty(nameof(Text))]
    public class TranslateExtension : IMarkupExtension
    {
        public static IStringProvider StringProviderService { get; set; }

        public string Text { get; set; }

        public IValueConverter Converter { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            if (Text == null)
                return string.Empty;

            var value = StringProviderService?.GetString(Text) ?? Text;
            return Converter == null ? value : Converter.Convert(value, typeof(string), null, CultureInfo.CurrentUICulture);
        }
    }
}
