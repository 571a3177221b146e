using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace Obroria.Controls
{
    /// <summary>
    /// A web view that keeps the URLs it has shown (WebHistory) and the page number they give;
    /// GoBackCommand is set by the platform renderer.
    /// </summary>
    public class ContentWebView : WebView
    {
        public static readonly BindableProperty PageNumberProperty = BindableProperty.Create(nameof(PageNumber), typeof(int), typeof(ContentWebView), 0);

        public List<string> WebHistory { get; } = new List<string>();

        public Action GoBackCommand { get; set; }

        public int PageNumber
        {
            get => (int)GetValue(PageNumberProperty);
            set => SetValue(PageNumberProperty, value);
        }

        public void SetPageNumber() => PageNumber = WebHistory.Count;
    }
}
