/*
 * View model for a how-to widget: it holds a product's video list and a title looked up from the
 * string provider, and exposes commands that play one video or show all videos. Both commands act
 * by dispatching actions to the app store, except that on iOS a valid video plays inside its card
 * using HTML and script read from embedded resources in the constructor. Videos and Title raise
 * PropertyChanged on every set, even when the value is unchanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Input;
using Obroria.VeldeNex;
using Obroria.Controls;
using Obroria.Internationalization;
using Obroria.Persistence;
using Obroria.Redux.Actions.ErrorAlerts;
using Obroria.Redux.Actions.LandingPage;
using Obroria.RobotCore.Api.Client.Apis;
using Obroria.RobotCore.Api.Client.Models;
using Obroria.RobotCore.Products;
using Obroria.Utils;
using Xamarin.Forms;

namespace Obroria.ViewModels
{
    public class HowToWidgetViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Combined with the product's base model number to form the title string key, for example
        /// base model X1 gives how_to_title_X1.
        /// </summary>
        private const string DURABLE_NAME_PREFIX = "how_to_title";
        private string _videoPlayerHtml;
        private string _videoPlayerScript;

        private readonly IStringProvider _stringProvider;
        private readonly IAppStore _store;
        private readonly string _modelNumber;
        private readonly IProductService _productService;

        private List<ProductDetailsVideo> _videos;

        public ICommand OpenVideoCommand { get; private set; }

        public ICommand OpenAllVideosCommand { get; private set; }

        public event PropertyChangedEventHandler PropertyChanged;

        public List<ProductDetailsVideo> Videos
        {
            get
            {
                return _videos;
            }
            set
            {
                _videos = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Videos)));
            }
        }

        private string _title;
        public string Title
        {
            get
            {
                return _title;
            }
            set
            {
                _title = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Title)));
            }
        }

        public HowToWidgetViewModel(
            IAppStore appStore,
            IStringProvider stringProvider,
            IEmbeddedResourceService embeddedResourceService,
            IPlatformService platformService,
            IProductService productService,
            string modelNumber,
            List<ProductDetailsVideo> videos)
        {
            _stringProvider = stringProvider;
            _store = appStore;
            _modelNumber = modelNumber;
            _productService = productService;

            Videos = videos;
            // The title key uses the base model number, not the full one, so all models sharing a
            // base get the same title.
            var baseModelNumber = _productService.GetProductType(_modelNumber).BaseModelNumber;
            var durableName = $"{DURABLE_NAME_PREFIX}_{baseModelNumber}";
            Title = _stringProvider.GetStringOrEmpty(durableName);
            // Command<object> passes the bound parameter through; OpenVideoPlayer expects a
            // VideoCardContent.
            OpenVideoCommand = new Command<object>(OpenVideoPlayer);
            OpenAllVideosCommand = new Command<object>(OpenAllVideos);

            // The player HTML and script are loaded only on iOS, from the assembly named
            // "Obroria". OpenVideoPlayer reads them only in its iOS branch, so both platform
            // checks must keep agreeing.
            if (platformService.GetPlatform() == PlatformOS.iOS)
            {
                _videoPlayerHtml = embeddedResourceService.GetEmbeddedResourceString(
                    Assembly.Load(new AssemblyName("Obroria")), "VideoPlayer.html");
                _videoPlayerScript = embeddedResourceService.GetEmbeddedResourceString(
                    Assembly.Load(new AssemblyName("Obroria")), "VideoPlayerScript.js");
            }
        }

        private void OpenVideoPlayer(object param)
        {
            // Parameters of any other type are ignored.
            if (param is VideoCardContent content)
            {
                // Only absolute URIs pass; a relative, malformed or null link dispatches an error
                // alert with the critical warning icon instead of playing.
                if (!Uri.TryCreate(content.VideoUrl, UriKind.Absolute, out var result))
                {
                    var message = _stringProvider.GetString("video_link_broken_error_title");
                    var value = _stringProvider.GetString("video_link_broken_error_message");
                    _store.Dispatch(new ShowErrorAlert(message, value, "icon_warning_critical", null));
                }
                else if (Device.RuntimePlatform == Device.iOS)
                {
                    // The card receives the HTML and script loaded in the constructor before
                    // LoadVideo is called.
                    content.WebViewHtml = _videoPlayerHtml;
                    content.WebViewJavascript = _videoPlayerScript;
                    content.LoadVideo();
                }
                else
                {
                    // Elsewhere the raw URL string is handed to the store to open.
                    _store.Dispatch(new OpenVideo(content.VideoUrl));
                }
            }
        }

        private void OpenAllVideos(object obj)
        {
            // Uses the full model number, unlike the title lookup.
            _store.Dispatch(new AllVideosSelected(_modelNumber));
        }
    }
}
