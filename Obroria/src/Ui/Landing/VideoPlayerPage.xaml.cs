/*
 * Hosts a web view that plays a video: while the page is active it binds the view model's
 * VideoWebViewSource to the web view's Source and subscribes to VideoSourceObservable, disposing
 * both on deactivation.
 */
using System;
using System.Reactive.Disposables;
using Obroria.Controls;
using ReactiveUI;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obroria.Ui.Landing {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VideoPlayerPage : ObroriaContentPage<VideoPlayerViewModel> {
        public VideoPlayerPage(VideoPlayerViewModel viewModel) {
            InitializeComponent();
            ViewModel = viewModel;

            this.WhenActivated(disposable => {
                this.Bind(ViewModel, vm => vm.VideoWebViewSource, v => v.VideoPlayerWebView.Source)
                    .DisposeWith(disposable);
                ViewModel.VideoSourceObservable.Subscribe().DisposeWith(disposable);
            });
        }
    }
}
