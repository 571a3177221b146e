/*
 * A Xamarin.Forms card that shows an image and title, then on request swaps the image for a hybrid
 * web view that plays a video. Bindable properties feed named child controls from the XAML: the
 * constructor copies their starting values, and OnPropertyChanged pushes later changes through.
 * LoadVideo builds the page and starts a spinner, and the web view's load-complete command then
 * runs VideoLoaded, which reveals the player. WebViewHtml, WebViewJavascript and VideoUrl must be
 * set before LoadVideo runs.
 */
using System;
using FFImageLoading.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obroria.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VideoCardContent : Frame
    {
        public static readonly BindableProperty VideoImageUrlProperty =
            BindableProperty.Create(nameof(VideoImageUrl),
                typeof(string),
                typeof(VideoCardContent),
                string.Empty);
        public static readonly BindableProperty VideoUrlProperty =
            BindableProperty.Create(nameof(VideoUrl),
                typeof(string),
                typeof(VideoCardContent),
                string.Empty);
        public static readonly BindableProperty TitleProperty = BindableProperty.Create(nameof(Title),
            typeof(string),
            typeof(VideoCardContent), string.Empty);
        public static readonly BindableProperty WebViewHtmlProperty =
            BindableProperty.Create(nameof(WebViewHtml),
                typeof(string),
                typeof(VideoCardContent),
                string.Empty);
        public static readonly BindableProperty WebViewJavascriptProperty =
            BindableProperty.Create(nameof(WebViewJavascript),
                typeof(string),
                typeof(VideoCardContent),
                string.Empty);
        /// <summary>
        /// The default of 105 is applied to both the image and its grid, so the two stay the same
        /// height.
        /// </summary>
        public static readonly BindableProperty VideoImageHeightRequestProperty =
            BindableProperty.Create(nameof(VideoImageHeightRequest),
                typeof(double),
                typeof(VideoCardContent),
                105d);

        public string Title
        {
            get => (string) GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
        }

        public double VideoImageHeightRequest
        {
            get => (double) GetValue(VideoImageHeightRequestProperty);
            set => SetValue(VideoImageHeightRequestProperty, value);
        }

        public string VideoImageUrl
        {
            get => (string) GetValue(VideoImageUrlProperty);
            set => SetValue(VideoImageUrlProperty, value);
        }

        public string VideoUrl
        {
            get => (string) GetValue(VideoUrlProperty);
            set => SetValue(VideoUrlProperty, value);
        }

        public string WebViewHtml
        {
            get => (string) GetValue(WebViewHtmlProperty);
            set => SetValue(WebViewHtmlProperty, value);
        }

        public string WebViewJavascript
        {
            get => (string) GetValue(WebViewJavascriptProperty);
            set => SetValue(WebViewJavascriptProperty, value);
        }

        /// <summary>
        /// Bound values usually arrive after construction, so the values read here are normally the
        /// defaults; later values reach the controls through OnPropertyChanged.
        /// </summary>
        public VideoCardContent()
        {
            InitializeComponent();

            TitleLabel.Text = Title;
            VideoImage.Source = VideoImageUrl;
            WebViewHtml = string.Empty;
            WebViewJavascript = string.Empty;
            VideoImage.HeightRequest = VideoImageHeightRequest;
            VideoGridLayout.HeightRequest = VideoImageHeightRequest;
            // Completion of the web view load is the only path to VideoLoaded.
            HybridWebViewControl.OnLoadComplete = new Command(VideoLoaded);
        }

        /// <summary>
        /// Each branch matches one bindable property by name and copies its new value to the child
        /// control that displays it.
        /// </summary>
        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            if (propertyName == VideoImageUrlProperty.PropertyName) VideoImage.Source = VideoImageUrl;

            if (propertyName == TitleProperty.PropertyName) TitleLabel.Text = Title;

            if (propertyName == WebViewJavascriptProperty.PropertyName)
                HybridWebViewControl.Javascript = WebViewJavascript;

            if (propertyName == WebViewHtmlProperty.PropertyName) HybridWebViewControl.Html = WebViewHtml;

            if (propertyName == VideoImageHeightRequestProperty.PropertyName)
            {
                VideoImage.HeightRequest = VideoImageHeightRequest;
                VideoGridLayout.HeightRequest = VideoImageHeightRequest;
            }
        }

        public void LoadVideo()
        {
            var videoSource = new UriBuilder(VideoUrl)
            {
                Query = "enablejsapi=1&rel=0&fs=1&autoplay=1"
            };

            // string.Replace substitutes every {VIDEO_URL} token in the template; with no token,
            // the HTML is used unchanged.
            var html = WebViewHtml.Replace("{VIDEO_URL}", videoSource.Uri.ToString());
            // The web view stays hidden while loading, and the spinner shows instead until
            // VideoLoaded makes the web view visible.
            HybridWebViewControl.IsVisible = false;

            HybridWebViewControl.Html = html;
            HybridWebViewControl.Javascript = WebViewJavascript;
            LoadingSpinner.IsRunning = true;

            VideoPlayButton.IsVisible = false;
        }

        /// <summary>
        /// The command parameter is ignored.
        /// </summary>
        private void VideoLoaded(object param)
        {
            LoadingSpinner.IsRunning = false;
            HybridWebViewControl.IsVisible = true;
            VideoImage.IsVisible = false;
            VideoPlayButton.IsVisible = false;
        }
    }
}
