/*
 * A product support page that, on activation, binds its view model's video and guide lists,
 * visibility flags and commands onto named page controls. Online content, offline area and loading
 * spinner visibility come straight from view model observables, and several of those are also
 * subscribed to with no handler. Pressing back while this page is the root of the navigation stack
 * opens the landing page instead of leaving.
 */
using System;
using System.Reactive.Linq;
using System.Reactive.Disposables;
using Obroria.Controls;
using Obroria.Ui;
using Obroria.ViewModels;
using ReactiveUI.XamForms;
using Xamarin.Forms.Xaml;
using ReactiveUI;
using System.Reactive;
using Obroria.Ui.Support;
using Obroria.RobotCore.Api.Client.Models;

namespace Obroria.Views
{
    #region XAML Includes 

    [XamlCompilation(XamlCompilationOptions.Compile)]

    #endregion

    public partial class SupportProductSelectedPage : ObroriaContentPage<SupportProductSelectedViewModel>
    {
        public SupportProductSelectedPage(SupportProductSelectedViewModel viewModel)
        {
            InitializeComponent();
            // The view model is set here so it exists when the activation block below dereferences
            // it directly, as in ViewModel.SupportPageTitleObservable.
            ViewModel = viewModel;

            // Every binding and subscription is added to the activation's disposable, so each ends
            // when the page deactivates and is made again on the next activation.
            this.WhenActivated(disposable =>
            {
                this.OneWayBind(
                    this.ViewModel,
                    vm => vm.SupportVideos,
                    v => v.VideosScroll.ItemsSource).DisposeWith(disposable);
                
                this.OneWayBind(
                    this.ViewModel,
                    vm => vm.UserGuides,
                    v => v.UserGuidesList.ItemsSource).DisposeWith(disposable);
                
                this.OneWayBind(
                    this.ViewModel,
                    vm => vm.SupportVideosVisibility,
                    v => v.SeeAllVideosContentContainer.IsVisible).DisposeWith(disposable);

                this.OneWayBind(
                    this.ViewModel,
                    vm => vm.UserGuidesVisibility,
                    v => v.UserGuidesListLabel.IsVisible).DisposeWith(disposable);

                this.OneWayBind(
                    this.ViewModel,
                    vm => vm.SpotlightContentVisibility,
                    v => v.SpotlightContentContainer.IsVisible).DisposeWith(disposable);

                // The scroll's selection command is bound as a plain property, so selecting a
                // video runs OpenVideoPlayerCommand.
                this.OneWayBind(
                    ViewModel,
                    vm => vm.OpenVideoPlayerCommand,
                    v => v.VideosScroll.SelectedCommand)
                .DisposeWith(disposable);

                this.BindCommand(
                    ViewModel,
                    vm => vm.AllVideosCommand,
                    v => v.AllVideosRecognizer)
                .DisposeWith(disposable);

                this.BindCommand(
                    ViewModel,
                    vm => vm.ContactUsCommand,
                    v => v.ContactUsButton)
                .DisposeWith(disposable);
            
                // These subscriptions with no handler start the observables while the page is
                // active, and the values they emit are ignored here.
                ViewModel.SupportPageTitleObservable.Subscribe().DisposeWith(disposable);

                ViewModel.ModelNumberObservable.Subscribe().DisposeWith(disposable);

                ViewModel.OfflineViewVisibleObservable.Subscribe().DisposeWith(disposable);

                ViewModel
                .OfflineViewVisibleObservable
                .BindTo(this, v => v.OfflineArea.IsVisible)
                .DisposeWith(disposable);

                this.OneWayBind(
                    ViewModel,
                    vm => vm.OffLineContent,
                    v => v.OfflineContent.Content)
                .DisposeWith(disposable);

                ViewModel
                .OnlineContentVisibleObservable
                .BindTo(this, v => v.MainContent.IsVisible)
                .DisposeWith(disposable);
                
                ViewModel.OnlineContentVisibleObservable.Subscribe().DisposeWith(disposable);

                ViewModel
                .LoadingSpinnerIsVisibleObservable
                .BindTo(this, v => v.LoadingSpinner.IsVisible)
                .DisposeWith(disposable);
                
                ViewModel.LoadingSpinnerIsVisibleObservable.Subscribe().DisposeWith(disposable);
            });
        }

        protected override bool OnBackButtonPressed()
        {
            // The base result is discarded, and the value returned below decides whether the back
            // press is handled.
            base.OnBackButtonPressed();

            var stackSize = Navigation.NavigationStack.Count;

            // A stack count of 1 means this page is the root, so the landing page is opened and
            // true stops default back handling. Any larger count returns false, so the page is
            // popped as usual.
            if (stackSize == 1)
            {
                ViewModel.OpenLandingPage();
                return true;
            }

            return false;
        }
    }
}
