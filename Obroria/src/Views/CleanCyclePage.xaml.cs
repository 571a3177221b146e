/*
 * Shows a clean-cycle screen by tying a CleanCycleViewModel's counts, texts, images, video
 * details, how-to cards and loading state to the page's controls. The constructor sets the view
 * model and registers bindings that exist only while the page is activated, and each binding added
 * to the disposable is torn down on deactivation. OnAppearing and OnDisappearing report visibility
 * to the view model through IsAppearing.
 */
using System;
using System.Reactive;
using System.Reactive.Disposables;
using Obroria.Controls;
using Obroria.Ui;
using Obroria.Ui.Models;
using Obroria.ViewModels;
using ReactiveUI;
using Xamarin.Forms;

namespace Obroria.Views
{
	public partial class CleanCyclePage : ReactiveObroriaContentPage<CleanCycleViewModel>
    {
		public CleanCyclePage(CleanCycleViewModel viewModel)
		{
            InitializeComponent();

            // The view model is assigned before WhenActivated so the bindings registered below
            // have a source when activation runs.
            ViewModel = viewModel;

            this.WhenActivated(disposable =>
            {
                // Bind is two-way, so edits to the label text flow back to the view model as well
                // as the reverse.
                this.Bind(ViewModel,
                    vm => vm.LifetimeCleanCount,
                    v => v.CleanNumberLabel.Text)
                    .DisposeWith(disposable);

                this.Bind(ViewModel,
                    vm => vm.LifetimeCycleCount,
                    v => v.CycleNumberLabel.Text)
                    .DisposeWith(disposable);

                this.Bind(ViewModel,
                    vm => vm.LastCleanCycle,
                    v => v.LastCleanCycleText.Text)
                    .DisposeWith(disposable);

                // One flag drives the visibility of both this text and TopWidgetGrid, so the two
                // always show or hide together.
                this.OneWayBind(ViewModel,
                    vm => vm.IsCwProductHistoryStatusEnabled,
                    v => v.LastCleanCycleText.IsVisible)
                    .DisposeWith(disposable);

                this.OneWayBind(ViewModel,
                    vm => vm.IsCwProductHistoryStatusEnabled,
                    v => v.TopWidgetGrid.IsVisible)
                    .DisposeWith(disposable);

                this.Bind(ViewModel,
                    vm => vm.VideoContentCleanCycle.VideoImageUrl,
                    v => v.VideoCleanCycle.VideoImageUrl)
                    .DisposeWith(disposable);

                this.Bind(ViewModel,
                    vm => vm.VideoContentCleanCycle.VideoUrl,
                    v => v.VideoCleanCycle.VideoUrl)
                    .DisposeWith(disposable);

                this.Bind(ViewModel,
                    vm => vm.VideoIsVisible,
                    v => v.VideoCleanCycle.IsVisible)
                    .DisposeWith(disposable);

                this.Bind(ViewModel,
                    vm => vm.CycleIllustration,
                    v => v.CleanCycleImage.Source)
                    .DisposeWith(disposable);

                this.Bind(ViewModel,
                    vm => vm.ProductIllustration,
                    v => v.ProductImage.Source)
                    .DisposeWith(disposable);

                this.Bind(ViewModel,
                    vm => vm.CleanCycleInfoLabel,
                    v => v.CleanCycleInfo.Text)
                    .DisposeWith(disposable);

                this.OneWayBind(ViewModel,
                    vm => vm.HowToCardsCoverFlowSource,
                    v => v.HowToCarouselView.ItemsSource)
                    .DisposeWith(disposable);

                this.BindCommand(ViewModel,
                    vm => vm.OpenVideoCommand,
                    v => v.OpenVideoTap);

                ViewModel.LoadingSpinnerVisibleObservable
                    .BindTo(this, v => v.LoadingSpinner.IsVisible)
                    .DisposeWith(disposable);

                // A second subscription with no handlers, kept open only while activated.
                ViewModel.LoadingSpinnerVisibleObservable
                    .Subscribe()
                    .DisposeWith(disposable);

                // Each product-history result emitted while the page is active is handed to the
                // view model's ProcessProductCleanHistory.
                ViewModel.ProductHistoryResultObservable
                    .Subscribe(ViewModel.ProcessProductCleanHistory)
                    .DisposeWith(disposable);

                // Runs after the bindings are registered and gives the view model a reference to
                // the page's own video control.
                ViewModel.VideoContentCleanCycle = VideoCleanCycle;
			});
		}

        protected override void OnAppearing()
        {
            // IsAppearing is set before the base call, so it is already true when any handlers run
            // inside base.OnAppearing.
            ViewModel.IsAppearing = true;

            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            ViewModel.IsAppearing = false;

            base.OnDisappearing();
        }
    }
}
