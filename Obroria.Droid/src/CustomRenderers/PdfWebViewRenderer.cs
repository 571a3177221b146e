/*
 * Renderer for PdfWebView that shows a PDF by loading Google Drive's online viewer page in the
 * native WebView, with the element's Url passed as a query parameter.
 */
using Android.Content;
using Obroria.Controls;
using System.Reactive.Disposables;
using Xamarin.Forms.Platform.Android;
[assembly: Xamarin.Forms.ExportRenderer(typeof(Obroria.Controls.PdfWebView), typeof(Obroria.Droid.CustomRenderers.PdfWebViewRenderer))]

namespace Obroria.Droid.CustomRenderers
{
    public class PdfWebViewRenderer : WebViewRenderer
    {
        protected CompositeDisposable disposable = new CompositeDisposable();

        public PdfWebViewRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.WebView> e)
        {
            base.OnElementChanged(e);

            if (e.NewElement != null)
            {
                var pdfWebView = this.Element as PdfWebView;
                // The viewer page loaded below runs in this WebView, so JavaScript is enabled
                // first.
                Control.Settings.JavaScriptEnabled = true;
                // The PDF address is encoded so that its own ?, & and / characters stay inside the
                // url parameter, for example ...?id=1&p=2 would otherwise split into separate
                // viewer parameters.
                var pdfUrl = "https://drive.google.com/viewerng/viewer?url=" + Android.Net.Uri.Encode(pdfWebView.Url);
                Control.LoadUrl(pdfUrl);
            }
        }
    }
}
