/*
 * Renders ContentWebView with a WebViewClient that runs after each page finishes loading. The
 * client sets the element's HeightRequest to the page's content height and records the URL in the
 * element's WebHistory. The element is kept in a static field, so the client and GoBackCommand act
 * on whichever ContentWebView was attached most recently. GoBackCommand navigates back when more
 * than two entries are recorded, then drops the last entry.
 */
using Android.Content;
using Android.Webkit;
using Obroria.Controls;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
[assembly: Xamarin.Forms.ExportRenderer(typeof(Obroria.Controls.ContentWebView), typeof(Obroria.Droid.CustomRenderers.ContentWebViewRenderer))]

namespace Obroria.Droid.CustomRenderers
{
    public class ContentWebViewRenderer : WebViewRenderer
    {
        /// <summary>
        /// Static, so it is shared by every instance of this renderer and read by
        /// ContentWebViewClient; each attach overwrites it, with null on detach.
        /// </summary>
        static ContentWebView _xwebView = null;
        Android.Webkit.WebView _webView = null;
        Context context;
        Thickness padding;

        public ContentWebViewRenderer(Context context) : base(context)
        {
            this.context = context;
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.WebView> e)
        {
            base.OnElementChanged(e);
            _xwebView = e.NewElement as ContentWebView;
            _webView = Control;

            // The custom client is set only on the first attach.
            if (e.OldElement == null)
                _webView.SetWebViewClient(new ContentWebViewClient());

            if (_xwebView != null)
            _xwebView.GoBackCommand = new Action(delegate
            {
                // Example: with history [a, b, c] the view goes back and c is removed, leaving [a,
                // b]; with [a, b] there is no navigation, but b is still removed.
                if (_xwebView.WebHistory.Count > 2)
                    _xwebView.GoBack();

                if (_xwebView.WebHistory.Count > 0)
                    _xwebView.WebHistory.RemoveAt(_xwebView.WebHistory.Count - 1);

                _xwebView.SetPageNumber();
            });
        }

        private class ContentWebViewClient : WebViewClient
        {
            public override async void OnPageFinished(Android.Webkit.WebView view, string url)
            {
                if (_xwebView != null)
                {
                    // ContentHeight can still be 0 when the page reports finished, so it is polled
                    // up to 10 times, 100 ms apart (about one second), and whatever value is there
                    // afterwards is used.
                    int retries = 10;
                    while (view.ContentHeight == 0 && retries-- > 0)
                        await Task.Delay(100);

                    _xwebView.HeightRequest = view.ContentHeight;                 
                }

                if (_xwebView != null)
                {
                    // A URL already in the list is not added again, so revisiting a page keeps the
                    // history free of duplicates.
                    if (!_xwebView.WebHistory.Contains(url))
                        _xwebView.WebHistory.Add(url);

                    _xwebView.SetPageNumber();
                }

                base.OnPageFinished(view, url);
            }
        }
    }
}
