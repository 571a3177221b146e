using System.Windows.Input;
using Xamarin.Forms;

namespace Obroria.Controls
{
    /// <summary>
    /// A web view the platform renderer fills with Javascript followed by Html once both are set.
    /// OnLoadComplete is the command to run when the page reports that it has loaded.
    /// </summary>
    public class HybridWebView : View
    {
        public static readonly BindableProperty HtmlProperty = BindableProperty.Create(nameof(Html), typeof(string), typeof(HybridWebView), string.Empty);
        public static readonly BindableProperty JavascriptProperty = BindableProperty.Create(nameof(Javascript), typeof(string), typeof(HybridWebView), string.Empty);

        public string Html
        {
            get => (string)GetValue(HtmlProperty);
            set => SetValue(HtmlProperty, value);
        }

        public string Javascript
        {
            get => (string)GetValue(JavascriptProperty);
            set => SetValue(JavascriptProperty, value);
        }

        public ICommand OnLoadComplete { get; set; }
    }
}
