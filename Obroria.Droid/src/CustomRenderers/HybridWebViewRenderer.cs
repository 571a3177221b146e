/*
 * Renders HybridWebView by creating a JavaScript-enabled Android WebView lazily, once both Html
 * and Javascript are non-empty. It loads a document made of a script tag holding the Javascript,
 * followed by the Html. Nothing is shown until a property change arrives while both are set, since
 * the native view is built only here.
 */
using Android.Content;
using Android.Webkit;
using Obroria.Controls;
using System.ComponentModel;
using Xamarin.Forms.Platform.Android;
[assembly: Xamarin.Forms.ExportRenderer(typeof(Obroria.Controls.HybridWebView), typeof(Obroria.Droid.CustomRenderers.HybridWebViewRenderer))]

namespace Obroria.Droid.CustomRenderers
{
    public class HybridWebViewRenderer : ViewRenderer<HybridWebView, WebView>
    {
        private Context _context;

        public HybridWebViewRenderer(Context context) : base(context)
        {
            _context = context;
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            // Exact type comparison, so instances of subclasses of HybridWebView are not handled.
            if (sender.GetType() == typeof(HybridWebView))
            {
                var view = (HybridWebView)sender;
                if (!string.IsNullOrEmpty(view.Html) && !string.IsNullOrEmpty(view.Javascript))
                {
                    var created = Control == null;
                    if (created)
                    {
                        var webView = new WebView(_context);
                        webView.Settings.JavaScriptEnabled = true;
                        SetNativeControl(webView);
                    }

                    var source = "<script>" + view.Javascript + "</script>" + view.Html;
                    // Reloads only when the view was just created or when Html or Javascript
                    // changed. Example: Javascript "f()" and Html "<p>x</p>" load
                    // "<script>f()</script><p>x</p>" with an empty base URL.
                    if (created || e.PropertyName == nameof(HybridWebView.Html) || e.PropertyName == nameof(HybridWebView.Javascript))
                        Control.LoadDataWithBaseURL("", source, "text/html", "UTF-8", "");
                }
            }
        }
    }
}
