/*
 * Shows a list of product videos: each activation hands the page's list control to the view model,
 * binds the view model's indexed content to the list's items, and subscribes to its model number
 * stream, ending both on deactivation.
 */
using Obroria.Ui;
using Obroria.ViewModels;
using ReactiveUI;
using System;
using System.Reactive.Linq;
using System.Reactive.Disposables;
using Obroria.Controls;
using Obroria.Ui.Support;
using Xamarin.Forms;

namespace Obroria.Views
{
    public partial class SupportProductVideosPage : ObroriaContentPage<SupportProductVideosViewModel>
    {
        public SupportProductVideosPage(SupportProductVideosViewModel viewModel)
        {
            InitializeComponent();

            ViewModel = viewModel;

            this.WhenActivated(disposable =>
            {
                // Runs on every activation, before the binding, so the view model holds the
                // current control.
                ViewModel.VideosList = VideosList;

                this.OneWayBind(ViewModel, vm => vm.IndexedVideoContentList, v => v.VideosList.ItemsSource).DisposeWith(disposable);
                // Subscribing with no handlers only keeps the stream running while the page is
                // active.
                ViewModel.ModelNumberObservable.Subscribe().DisposeWith(disposable);
            });
        }
    }
}
