/*
 * Loads the list of support videos for the product model currently in the store and opens a chosen
 * video. When something subscribes to ModelNumberObservable, each new model number fetches product
 * details and rebuilds IndexedVideoContentList. Each entry's Index is its position in that list,
 * and each entry carries the shared open-player command. When run, the command uses that index to
 * find the matching card in VideosList. On iOS the video plays inside the card's web view, using
 * player HTML and script read at construction. On other platforms an OpenVideo action is
 * dispatched instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using System.Reactive;
using ReactiveUI;
using Obroria.VeldeNex;
using Obroria.Redux.Actions.ErrorAlerts;
using Obroria.Redux.Actions.LandingPage;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Obroria.Ui.Support;
using Obroria.Controls;
using System.Reflection;
using Obroria.Persistence;
using Obroria.RobotCore.Products;
using Obroria.Redux;
using Obroria.Internationalization;
using Obroria.RobotCore.Api.Client.Models;
using System.Runtime.ExceptionServices;

namespace Obroria.ViewModels
{
    public class SupportProductVideosViewModel : ReactiveObject
    {
        /// <summary>
        /// Its children are cast to VideoCardContent and picked by position, so they must be in the
        /// same order as IndexedVideoContentList for an index to reach the right card.
        /// </summary>
        public GridViewList VideosList;
        string _videoPlayerHtml;
        string _videoPlayerScript;
        string _modelName;
        List<IndexedVideoContent> _indexedVideoContentList;

        public string ModelName
        {
            get { return _modelName; }
            set { this.RaiseAndSetIfChanged(ref _modelName, value); }
        }

        public IObservable<string> ModelNumberObservable { get; set; }

        public List<IndexedVideoContent> IndexedVideoContentList
        {
            get { return _indexedVideoContentList; }
            set { this.RaiseAndSetIfChanged(ref _indexedVideoContentList, value); }
        }

        public SupportProductVideosViewModel(
               IAppStore store,
               IEmbeddedResourceService embeddedResourceService,
               IProductService productDetailsRepository,
               IStringProvider stringProvider)
        {
            // Only the iOS branch of the command uses the player page and script, so they are read
            // only there. The read runs on a background task, and the command copies whatever the
            // two fields hold at the moment a video is opened.
            if (Device.RuntimePlatform == "iOS")
            {
                Task.Factory.StartNew(() =>
                {
                    _videoPlayerHtml = embeddedResourceService.GetEmbeddedResourceString(Assembly.Load(new AssemblyName("Obroria")), "VideoPlayer.html");
                    _videoPlayerScript = embeddedResourceService.GetEmbeddedResourceString(Assembly.Load(new AssemblyName("Obroria")), "VideoPlayerScript.js");
                });
            }
            // The int parameter is the Index set on each entry below. A link that does not parse
            // as an absolute URI, including an empty one, raises an error alert instead of
            // playing.
            ReactiveCommand<int, Unit> openVideoPlayerCommand = ReactiveCommand.Create<int>(videoIndex =>
            {
                var selectedVideoCardContent = VideosList.Children.Cast<VideoCardContent>().ElementAt(videoIndex);
                if (!Uri.TryCreate(selectedVideoCardContent.VideoUrl, UriKind.Absolute, out Uri result))
                {
                    var title = stringProvider.GetString("video_link_broken_error_title");
                    var message = stringProvider.GetString("video_link_broken_error_message");
                    store.Dispatch(new ShowErrorAlert(title, message, iconName: "icon_warning_critical"));
                } 
                else if (Device.RuntimePlatform == "iOS")
                {
                    selectedVideoCardContent.WebViewHtml = _videoPlayerHtml;
                    selectedVideoCardContent.WebViewJavascript = _videoPlayerScript;
                    selectedVideoCardContent.LoadVideo();
                }
                else
                {
                    store.Dispatch(new OpenVideo(selectedVideoCardContent.VideoUrl));
                }
            });

            // Do is a side effect, so the lookup runs only while something subscribes to this
            // observable, and once per model number the store emits.
            ModelNumberObservable = store.Observe(Projections.CurrentModelNumber)
                                         .Do(async modelNumber =>
                                         {
                                           try
                                           {
                                             var productDetailsDictionary = await productDetailsRepository.GetProductDetails();
                                             if (productDetailsDictionary != null &&
                                                 productDetailsDictionary.Any() &&
                                                 productDetailsDictionary.ContainsKey(modelNumber))
                                             {
                                                 productDetailsDictionary.TryGetValue(modelNumber, out ProductDetails productDetails);

                                                 // The Select overload numbers videos by position, so
                                                 // three videos get Index 0, 1 and 2. A model with no
                                                 // details, no videos or a null video list gets an
                                                 // empty list rather than null.
                                                 IndexedVideoContentList =productDetails != null && productDetails.Videos != null && productDetails.Videos.Any() ? 
                                                                            productDetails.Videos.Select((video, index) => new IndexedVideoContent { Index = index, OpenVideoPlayerCommand = openVideoPlayerCommand, Title = video.Title, ImageUrl = video.Thumbnail, VideoUrl = video.Url }).ToList()
                                                                            : new List<IndexedVideoContent>();
                                             }
                                             else
                                             {
                                                 IndexedVideoContentList = new List<IndexedVideoContent>();
                                             }
                                           }
                                           catch (Exception)
                                           {
                                               // Any failure during the lookup leaves an empty
                                               // list, so videos from a previous model are not left
                                               // on screen.
                                               IndexedVideoContentList = new List<IndexedVideoContent>();
                                           }
                                         });
        }
    }
}
