/*
 * Connects the schedule-editing page to its view model through ReactiveUI bindings that exist only
 * while the page is active. The constructor stores the analytics service, sets the view model and
 * registers a WhenActivated block. Every binding and subscription in that block is added to the
 * activation's disposable, so it is removed when the page deactivates. Two-way bindings send name,
 * time, day and fan-speed edits back to the view model. One-way bindings drive titles, visibility
 * and icons, button clicks run view-model commands, and view-model observables set when the
 * area-mode and save buttons are enabled.
 */
using Obroria.ApplicationServices;
using Obroria.Controls;
using Obroria.RobotCore;
using Obroria.RosbridgeClient;
using ReactiveUI;
using ReactiveUI.Legacy;
using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Obroria.RobotDomain;

namespace Obroria.Ui.ProductControl.Scheduling
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class EditSchedulePage : ObroriaContentPage<EditSchedulePageViewModel>
	{
		private const uint OPTIONS_UPDATE_ANIMATION_DURATION = 300;
		private readonly IAnalyticsService _analyticsService;

		public EditSchedulePage(EditSchedulePageViewModel viewModel, IAnalyticsService analyticsService)
		{
			InitializeComponent();

			_analyticsService = analyticsService;

			// The view model must be set before activation because the block below reads ViewModel
			// directly, both for the title margin and for the IsLoading and other observables.
			ViewModel = viewModel;

			this.WhenActivated(disposable =>
			{
				this.Bind(ViewModel, vm => vm.ShowNameError, v => v.NameEntry.ShowError).DisposeWith(disposable);
				this.Bind(ViewModel, vm => vm.ShowDaysError, v => v.DayRequiredLabel.IsVisible).DisposeWith(disposable);
				this.Bind(ViewModel, vm => vm.Name, v => v.NameEntry.Text).DisposeWith(disposable);
				this.Bind(ViewModel, vm => vm.ScheduleTime, v => v.TimePicker.Time).DisposeWith(disposable);
				this.Bind(ViewModel, vm => vm.ScheduleTimeFormat, v => v.TimePicker.Format).DisposeWith(disposable);
				this.OneWayBind(ViewModel, vm => vm.PageTitle, v => v.PageTitleLabel.Text).DisposeWith(disposable);
				this.OneWayBind(ViewModel, vm => vm.IsEditingSchedule, v => v.DeleteScheduleButton.IsEnabled).DisposeWith(disposable);
				this.OneWayBind(ViewModel, vm => vm.IsEditingSchedule, v => v.DeleteScheduleButton.IsVisible).DisposeWith(disposable);

				// This margin is computed once at activation and is not bound, so later changes to
				// IsEditingSchedule do not update it. When not editing, the delete button is
				// hidden and the title's right margin equals that button's Width plus its right
				// margin, as read at this moment.
				PageTitleLabel.Margin = ViewModel.IsEditingSchedule ? new Thickness(0, 20) : new Thickness(0, 20, DeleteScheduleButton.Width + DeleteScheduleButton.Margin.Right, 20);

				// DaySelections is keyed by the strings "0" to "6", starting with Sunday at "0".
				// The DaySelected commands below pass these same keys.
				this.Bind(ViewModel, vm => vm.DaySelections["0"], v => v.SundayButton.IsSelected).DisposeWith(disposable);
				this.Bind(ViewModel, vm => vm.DaySelections["1"], v => v.MondayButton.IsSelected).DisposeWith(disposable);
				this.Bind(ViewModel, vm => vm.DaySelections["2"], v => v.TuesdayButton.IsSelected).DisposeWith(disposable);
				this.Bind(ViewModel, vm => vm.DaySelections["3"], v => v.WednesdayButton.IsSelected).DisposeWith(disposable);
				this.Bind(ViewModel, vm => vm.DaySelections["4"], v => v.ThursdayButton.IsSelected).DisposeWith(disposable);
				this.Bind(ViewModel, vm => vm.DaySelections["5"], v => v.FridayButton.IsSelected).DisposeWith(disposable);
				this.Bind(ViewModel, vm => vm.DaySelections["6"], v => v.SaturdayButton.IsSelected).DisposeWith(disposable);

				this.OneWayBind(ViewModel, vm => vm.WeekdayButtonsVisible, v => v.WeekdayGrid.IsVisible).DisposeWith(disposable);

				// The fan-speed list only flows to the control, while the chosen speed is bound
				// both ways.
				this.OneWayBind(ViewModel, vm => vm.AvailableFanSpeeds, v => v.DurableCleaningModeContainer.RadioButtonList).DisposeWith(disposable);
				this.Bind(ViewModel,
					vm => vm.SelectedFanSpeed,
					v => v.DurableCleaningModeContainer.SelectedButton).DisposeWith(disposable);

				// The two icon converters are opposites. When CheckedAreaMode is true, the
				// area-mode button shows the checked icon and the whole-map button shows the
				// unchecked one, so exactly one of the pair appears checked.
				this.OneWayBind(ViewModel, vm => vm.CheckedAreaMode, v => v.WholeMapButton.ImageSource, isSelected => (isSelected ? ImageSource.FromFile("icon_unchecked") : ImageSource.FromFile("icon_checked"))).DisposeWith(disposable);
				this.OneWayBind(ViewModel, vm => vm.CheckedAreaMode, v => v.AreaModeButton.ImageSource, isSelected => (isSelected ? ImageSource.FromFile("icon_checked") : ImageSource.FromFile("icon_unchecked"))).DisposeWith(disposable);

				this.BindCommand(ViewModel, vm => vm.WholeMapClicked, v => v.WholeMapButton, nameof(WholeMapButton.Clicked))
					.DisposeWith(disposable);

				this.BindCommand(ViewModel, vm => vm.AreaModeClicked, v => v.AreaModeButton, nameof(AreaModeButton.Clicked))
					.DisposeWith(disposable);

				this.OneWayBind(ViewModel, vm => vm.SaveButtonLabel, v => v.SaveButton.Text).DisposeWith(disposable);

				// Disclaimer visibility and disclaimer text are separate view-model values bound
				// to the same label.
				this.OneWayBind(ViewModel, vm => vm.WetDryModeDisclaimer, v => v.WetDryModeDisclaimerText.IsVisible).DisposeWith(disposable);
				this.OneWayBind(ViewModel, vm => vm.WetDryModeDisclaimerText, v => v.WetDryModeDisclaimerText.Text).DisposeWith(disposable);

				// Observable.Return supplies a constant parameter, so each day button sends its
				// own key to DaySelected. For example, a Monday click sends "1". The same button's
				// IsSelected is also two-way bound above.
				this.BindCommand(ViewModel, vm => vm.DaySelected, v => v.SundayButton, Observable.Return("0"), nameof(ToggleButton.Clicked))
					.DisposeWith(disposable);
				this.BindCommand(ViewModel, vm => vm.DaySelected, v => v.MondayButton, Observable.Return("1"), nameof(ToggleButton.Clicked))
					.DisposeWith(disposable);
				this.BindCommand(ViewModel, vm => vm.DaySelected, v => v.TuesdayButton, Observable.Return("2"), nameof(ToggleButton.Clicked))
					.DisposeWith(disposable);
				this.BindCommand(ViewModel, vm => vm.DaySelected, v => v.WednesdayButton, Observable.Return("3"), nameof(ToggleButton.Clicked))
					.DisposeWith(disposable);
				this.BindCommand(ViewModel, vm => vm.DaySelected, v => v.ThursdayButton, Observable.Return("4"), nameof(ToggleButton.Clicked))
					.DisposeWith(disposable);
				this.BindCommand(ViewModel, vm => vm.DaySelected, v => v.FridayButton, Observable.Return("5"), nameof(ToggleButton.Clicked))
					.DisposeWith(disposable);
				this.BindCommand(ViewModel, vm => vm.DaySelected, v => v.SaturdayButton, Observable.Return("6"), nameof(ToggleButton.Clicked))
					.DisposeWith(disposable);

				this.BindCommand(ViewModel, vm => vm.DeleteSelectedSchedule, v => v.DeleteScheduleButton, nameof(DeleteScheduleButton.Clicked))
					.DisposeWith(disposable);

				this.BindCommand(ViewModel, vm => vm.BackCommand, v => v.BackButton, nameof(Button.Clicked))
					.DisposeWith(disposable);

				this.BindCommand(ViewModel, vm => vm.SaveCommand, v => v.SaveButton, nameof(SaveButton.Clicked))
					.DisposeWith(disposable);

				// IsLoading is an observable rather than a property, so it is pushed into the
				// spinner with BindTo instead of OneWayBind.
				ViewModel.IsLoading.BindTo(this, v => v.LoadingSpinner.IsVisible).DisposeWith(disposable);

				// Each value from this observable is handed to ToggleAreaModeButtonDisableState,
				// which is awaited inside the subscription.
				ViewModel.AreaModeButtonClickableObservable.Subscribe(async x => await ToggleAreaModeButtonDisableState(x)).DisposeWith(disposable);
				ViewModel.WhenAnyValue(v => v.AreaModeButtonEnabled).Subscribe(v => DefaultStateForNoAreasSet(v)).DisposeWith(disposable);
				// Subscribing with no handler keeps this observable's pipeline running while the
				// page is active. The text shown on the button comes from the SaveButtonLabel
				// binding.
				ViewModel.SaveButtonLabelObservable.Subscribe().DisposeWith(disposable);
				// Each emitted flag is passed with SaveButton to ToggleDisableState, so the save
				// button's state follows SaveButtonClickableObservable.
				ViewModel.SaveButtonClickableObservable.Subscribe(async isEnabled => await ToggleDisableState(isEnabled, SaveButton)).DisposeWith(disposable);
			});
		}
	}
}
