/*
 * Connects an email support form to its view model through ReactiveUI bindings that exist only
 * while the page is active. Two-way bindings carry picker indexes, comment and phone text, and
 * error state between the controls and the view model. One-way bindings push item lists, the
 * placeholder, visibility flags and warning text into the view. Topic changes and the submit
 * button run view-model commands, and the loading observable both shows the spinner and blocks
 * input to the form. Several view-model observables are subscribed with no handler, and all
 * bindings and subscriptions are disposed on deactivation.
 */
using Obroria.Controls;
using Obroria.RobotCore.Api.Client.Models;
using Obroria.RobotCore.Models;
using Obroria.Ui.Models;
using Obroria.ViewModels;
using ReactiveUI;
using ReactiveUI.XamForms;
using System;
using System.Reactive.Disposables;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obroria.Ui.Support
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class EmailSupportPage : ReactiveObroriaContentPage<EmailSupportPageViewModel>
	{
		public EmailSupportPage(EmailSupportPageViewModel viewModel)
		{
			InitializeComponent();
			// ViewModel is assigned before activation, so the direct ViewModel observable calls in
			// the activation block find it set.
			ViewModel = viewModel;

			// Everything registered here is added to the disposable, so it is torn down when the
			// page deactivates and rebuilt on the next activation.
			this.WhenActivated(disposable =>
			{
				// SelectedTopic holds a picker index, so its value is a position in TopicList, and
				// -1 means no topic is picked.
				this.Bind(ViewModel, vm => vm.SelectedTopic, v => v.TopicPicker.SelectedIndex)
					.DisposeWith(disposable);
				this.Bind(ViewModel, vm => vm.SelectedDevice, v => v.ProductPicker.SelectedIndex)
					.DisposeWith(disposable);
				this.Bind(ViewModel, vm => vm.UserComments, v => v.CommentEntry.Text)
					.DisposeWith(disposable);
				this.Bind(ViewModel, vm => vm.PhoneNumber, v => v.PhoneEntry.Text)
					.DisposeWith(disposable);
				this.Bind(ViewModel, vm => vm.SelectedPhoneSupportLanguageIndex, v => v.PhoneSupportLanguagePicker.SelectedIndex)
					.DisposeWith(disposable);

				// properties
				this.OneWayBind(ViewModel, vm => vm.AvailablePhoneSupportLanguages, v => v.PhoneSupportLanguagePicker.ItemsSource)
					.DisposeWith(disposable);
				this.OneWayBind(ViewModel, vm => vm.PhoneNumberPlaceholder, v => v.PhoneEntry.Placeholder)
				   .DisposeWith(disposable);
				this.OneWayBind(ViewModel, vm => vm.TopicList, v => v.TopicPicker.ItemsSource)
					.DisposeWith(disposable);
				this.OneWayBind(ViewModel, vm => vm.ConnectedDevices, v => v.ProductPicker.ItemsSource)
					.DisposeWith(disposable);
				this.OneWayBind(ViewModel, vm => vm.ProductSelectionVisible, v => v.ProductContainer.IsVisible)
					.DisposeWith(disposable);
				this.OneWayBind(ViewModel, vm => vm.IsMultiplePhoneSupportWarningVisible, v => v.MultiplePhoneSupportWarning.IsVisible)
					.DisposeWith(disposable);
				this.OneWayBind(ViewModel, vm => vm.MultiplePhoneSupportWarning, v => v.MultiplePhoneSupportWarning.Text)
					.DisposeWith(disposable);
				this.Bind(ViewModel, vm => vm.PhoneError, v => v.PhoneEntry.ShowError)
					.DisposeWith(disposable);
				this.Bind(ViewModel, vm => vm.TopicError, v => v.TopicPicker.ShowError)
					.DisposeWith(disposable);
				this.Bind(ViewModel, vm => vm.CommentsBorderColor, v => v.CommentEntry.StrokeColor)
					.DisposeWith(disposable);
				this.Bind(ViewModel, vm => vm.CommentsError, v => v.RequiredLabel.IsVisible)
					.DisposeWith(disposable);


				// commands
				this.BindCommand(ViewModel, vm => vm.SetProductSelectionVisibility, v => v.TopicPicker, nameof(TopicPicker.SelectedIndexChanged))
					.DisposeWith(disposable);
				this.BindCommand(ViewModel, vm => vm.SubmitCommand, v => v.SubmitButton, nameof(SubmitButton.Clicked))
					.DisposeWith(disposable);

				ViewModel.LoadingSpinnerIsVisibleObservable.BindTo(this, v => v.LoadingSpinner.IsVisible)
				.DisposeWith(disposable);

				// The same loading value drives InputTransparent, so while the spinner shows, the
				// form ignores taps and cannot be edited.
				ViewModel.LoadingSpinnerIsVisibleObservable.BindTo(this, v => v.EmailFormContainer.InputTransparent)
				.DisposeWith(disposable);

				ViewModel.LoadingSpinnerIsVisibleObservable.Subscribe()
				.DisposeWith(disposable);

				// These observables get empty subscriptions, so their pipelines run only while the
				// page is active.
				ViewModel.ConnectedDevicesObservable.Subscribe()
				   .DisposeWith(disposable);

				ViewModel.AvailableSupportLanguageObservable.Subscribe()
				.DisposeWith(disposable);

				ViewModel.UserDataObservable.Subscribe()
				.DisposeWith(disposable);

				ViewModel.UserContactProfileObservable.Subscribe()
				.DisposeWith(disposable);

				ViewModel.LanguageSelectionObservable.Subscribe()
				.DisposeWith(disposable);
			});
		}
	}
}
