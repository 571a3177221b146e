/*
 * Connects the popup's thumbs buttons, feedback entry, submit button, containers and loading
 * spinner to the view model while the view is active. Button clicks run view-model commands.
 * Images, text and border color are bound both ways. Container visibility follows view-model
 * flags, and spinner visibility follows an observable.
 */
using System;
using System.Reactive.Disposables;
using Obroria.ViewModels;
using ReactiveUI;

namespace Obroria.Ui.ProductControlV2
{
    public partial class UserExperiencePopupContent : ObroriaContentView<UserExperiencePopupViewModel>
    {
        public UserExperiencePopupContent(UserExperiencePopupViewModel viewModel)
        {
            InitializeComponent();
            // The view model is set before activation because the activation block reads ViewModel
            // directly, so it must not be null by then.
            ViewModel = viewModel;

            // Each binding is added to the activation disposable, so it ends when the view
            // deactivates and is created again on the next activation.
            this.WhenActivated(disposable =>
            {
                // Naming the Clicked event runs the command when that event fires.
                this.BindCommand(ViewModel, vm => vm.ThumbsDownCommand, v => v.ThumbsDownButton, nameof(ThumbsDownButton.Clicked))
                    .DisposeWith(disposable);
                this.BindCommand(ViewModel, vm => vm.ThumbsUpCommand, v => v.ThumbsUpButton, nameof(ThumbsUpButton.Clicked))
                    .DisposeWith(disposable);
                // A two-way Bind also writes a change to the button's Source back into the view
                // model.
                this.Bind(ViewModel, vm => vm.ThumbsDownImageSource, v => v.ThumbsDownButton.Source)
                    .DisposeWith(disposable);
                this.Bind(ViewModel, vm => vm.ThumbsUpImageSource, v => v.ThumbsUpButton.Source)
                    .DisposeWith(disposable);
                this.OneWayBind(ViewModel, vm => vm.IsFeedbackRequestViewVisible, v => v.FeedbackRequestContainer.IsVisible)
                    .DisposeWith(disposable);
                this.BindCommand(ViewModel, vm => vm.SubmitCriticalFeedbackCommand, v => v.SubmitButton, nameof(SubmitButton.Clicked))
                    .DisposeWith(disposable);
                this.Bind(ViewModel, vm => vm.UserFeedback, v => v.FeedbackEntry.Text).DisposeWith(disposable);
                this.Bind(ViewModel, vm => vm.UserFeedbackBorderColor, v => v.FeedbackEntry.StrokeColor).DisposeWith(disposable);
                this.OneWayBind(ViewModel, vm => vm.IsCriticalFeedbackViewVisible, v => v.CriticalFeedbackContainer.IsVisible)
                    .DisposeWith(disposable);
                // Spinner visibility is set each time the observable emits, not read from a
                // view-model property.
                ViewModel.LoadingSpinnerObservable.BindTo(this, v => v.LoadingSpinner.IsVisible).DisposeWith(disposable);
                ViewModel.LoadingSpinnerObservable.BindTo(this, v => v.LoadingSpinner.IsVisible).DisposeWith(disposable);
                ViewModel.LoadingSpinnerObservable.Subscribe().DisposeWith(disposable);
            });
        }
    }
}
