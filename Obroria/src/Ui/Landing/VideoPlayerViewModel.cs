/*
 * Turns the store's selected video URL into an HTML page for a web view. Each URL emitted by the
 * projection loads the VideoPlayer.html resource, fills in its placeholder and publishes the
 * result as VideoWebViewSource.
 */
using System;
using System.Reactive.Linq;
using System.Reflection;
using Obroria.VeldeNex;
using Obroria.Persistence;
using ReactiveUI;
using Xamarin.Forms;

namespace Obroria.Ui.Landing
{
    public class VideoPlayerViewModel : ReactiveObject
    {
        private IAppStore _store;
        private WebViewSource _videoWebViewSource;
        public IObservable<string> VideoSourceObservable { get; }

        public WebViewSource VideoWebViewSource
        {
            get => _videoWebViewSource;
            set => this.RaiseAndSetIfChanged(ref _videoWebViewSource, value);
        }

        public VideoPlayerViewModel(IAppStore store, IEmbeddedResourceService embeddedResourceService)
        {
            _store = store;
            // The Do side effect runs only while something subscribes to VideoSourceObservable, so
            // VideoWebViewSource stays null until then. The observable itself emits the raw URL
            // strings, not the HTML.
            VideoSourceObservable =
                _store.Observe(Redux.Projections.SelectedVideoUrl)
                    .Do(videoUrl =>
                    {
                        // The template is read from the assembly again on every emission rather
                        // than cached.
                        var htmlWebViewSourceTemplate =
                            embeddedResourceService.GetEmbeddedResourceString(
                                Assembly.Load(new AssemblyName("Obroria")), "VideoPlayer.html");
                        // A null URL becomes an empty string, and every "{VIDEO_URL}" occurrence
                        // in the template is replaced.
                        htmlWebViewSourceTemplate = htmlWebViewSourceTemplate.Replace("{VIDEO_URL}", videoUrl ?? "");
                        VideoWebViewSource = new HtmlWebViewSource {Html = htmlWebViewSourceTemplate};
                    });
        }
    }
}
