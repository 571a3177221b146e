using System;
using System.Globalization;
using Xamarin.Forms;

namespace Obroria.Utils
{
    /// <summary>
    /// Shows an HTML string in a web view.
    /// </summary>
    public class HtmlBindingTypeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => new HtmlWebViewSource { Html = value as string };

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => (value as HtmlWebViewSource)?.Html;
    }
}
