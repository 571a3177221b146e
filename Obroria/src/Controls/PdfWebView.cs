/*
 * Extends WebView with a bindable Url string and two iOS load events. External code raises the
 * events by calling NotifyIosLoadStarted or NotifyIosLoadCompleted, and each call does nothing
 * when no handler is attached.
 */
using System;
using Xamarin.Forms;

namespace Obroria.Controls
{
    public class PdfWebView : WebView
    {
        /// <summary>
        /// Created with no default or change callback, so Url starts as null and setting it only
        /// stores the value.
        /// </summary>
        public static readonly BindableProperty UrlProperty = BindableProperty.Create(nameof(Url), typeof(string), typeof(PdfWebView));
        
        public event PdfLoadStarted_iOS OnPdfLoadStarted_iOS;
        public event PdfLoadComplete_iOS OnPdfLoadCompleted_iOS;

        public string Url
        {
            get => (string)GetValue(UrlProperty);
            set => SetValue(UrlProperty, value);
        }

        public void NotifyIosLoadCompleted()
        {
            OnPdfLoadCompleted_iOS?.Invoke(this, EventArgs.Empty);
        }

        public void NotifyIosLoadStarted()
        {
            OnPdfLoadStarted_iOS?.Invoke(this, EventArgs.Empty);
        }

        public delegate void PdfLoadStarted_iOS(object sender, EventArgs e);

        public delegate void PdfLoadComplete_iOS(object sender, EventArgs e);
    }
}
