/*
 * Connects the schedule editing page to its view model while the page is active: two-way bindings
 * carry the name, time, power switch and seven day toggles, one-way bindings turn fan speed and
 * lighting values into localized label text, and buttons and tap gestures run view model commands.
 * Every binding, plus the interaction handler, is tied to the activation's disposable, so all of
 * it is removed when the page deactivates and rebuilt on the next activation. Fan speed and
 * lighting are edited through an interaction: the view model asks, and the page shows a popup with
 * its own view model, waits for it to finish, closes it, and hands back the chosen pair or null.
 */
using System;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Obroria.Checkout.ProductControl.Authentication;
using Obroria.Controls;
using Obroria.CrownScaleCore.Interface;
using Obroria.Internationalization;
using Obroria.Logging;
using Obroria.Platform;
using Obroria.Platform.Formatting;
using Obroria.Properties;
using Obroria.RobotCore;
using Obroria.RobotCore.Models;
using Obroria.Utils;
using ReactiveUI;
using ReactiveUI.XamForms;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;

namespace Obroria.Ui.ProductControl.Scheduling
{
  public partial class AirEditSchedulePage : ObroriaContentPage<AirEditSchedulePageViewModel>
  {

    public AirEditSchedulePage(AirEditSchedulePageViewModel viewModel,
      IAnalyticsService analyticsService,
      IStringProvider stringProvider)
    {
      // Creates the named controls from the XAML, which the activation block below refers to.
      InitializeComponent();

      _analyticsService = analyticsService;

      // Must be set before activation, because the activation block reads ViewModel directly for
      // the title margin, IsLoading and the interaction.
      ViewModel = viewModel;

      // Everything registered here lives only for one activation; each DisposeWith ties it to that
      // activation's disposable.
      this.WhenActivated(disposable =>
      {
        this.Bind(ViewModel, vm => vm.ShowNameError, v => v.NameEntry.ShowError).DisposeWith(disposable);
        // The "day required" label is shown only while ShowDaysError is true.
        this.Bind(ViewModel, vm => vm.ShowDaysError, v => v.DayRequiredLabel.IsVisible).DisposeWith(disposable);
        this.Bind(ViewModel, vm => vm.Name, v => v.NameEntry.Text).DisposeWith(disposable);

        // Time binding setup
        this.Bind(ViewModel, vm => vm.ScheduleTime, v => v.TimePicker.Time).DisposeWith(disposable);
        this.Bind(ViewModel, vm => vm.ScheduleTimeFormat, v => v.TimePicker.Format).DisposeWith(disposable);
        
        // Power On / Off setup
        this.Bind(ViewModel, vm => vm.PowerOn, v => v.PowerSwitch.IsToggled).DisposeWith(disposable);
        // Status Change View setup
        this.Bind(ViewModel, vm => vm.PowerOn, v => v.OffBlockToHide.IsVisible).DisposeWith(disposable);

        // Fan Speed piping setup
        this.OneWayBind(ViewModel, vm => vm.SelectedFanSpeed,
          v => v.FanSpeedLabel.Text,
          fanSpeed => fanSpeed != null ? stringProvider.GetString($"air_power_level_{fanSpeed.Value.GetEnumMemberValue()}") : "")
          .DisposeWith(disposable);

        // Lighting piping setup
        this.OneWayBind(ViewModel, vm => vm.SelectedLightingMode,
          v => v.LightingLabel.Text,
          lighting => lighting != null ? stringProvider.GetString($"display_intensity_{lighting.Value.GetEnumMemberValue()}") : "")
          .DisposeWith(disposable);

        // Title setup
        this.OneWayBind(ViewModel, vm => vm.PageTitle, v => v.PageTitleLabel.Text).DisposeWith(disposable);

        // Hide the Delete button if we are not editing a schedule
        this.OneWayBind(ViewModel, vm => vm.IsEditingSchedule, v => v.DeleteScheduleButton.IsEnabled).DisposeWith(disposable);
        // The delete button is both hidden and disabled on a new schedule. The title margin that
        // follows is computed once per activation from the value at that moment and is not bound.
        this.OneWayBind(ViewModel, vm => vm.IsEditingSchedule, v => v.DeleteScheduleButton.IsVisible).DisposeWith(disposable);

        // So the text doesn't run under the button it can't be centered
        PageTitleLabel.Margin = ViewModel.IsEditingSchedule
          ? new Thickness(0, 20)
          : new Thickness(0, 20, DeleteScheduleButton.Width + DeleteScheduleButton.Margin.Right, 20);

        // Day selection toggle setup
        this.Bind(ViewModel, vm => vm.DaySelections["0"], v => v.SundayButton.IsSelected).DisposeWith(disposable);
        // Day keys are the strings "0" through "6", with Sunday as "0" and Saturday as "6". The
        // same keys are sent to DaySelected below.
        this.Bind(ViewModel, vm => vm.DaySelections["1"], v => v.MondayButton.IsSelected).DisposeWith(disposable);
        this.Bind(ViewModel, vm => vm.DaySelections["2"], v => v.TuesdayButton.IsSelected).DisposeWith(disposable);
        this.Bind(ViewModel, vm => vm.DaySelections["3"], v => v.WednesdayButton.IsSelected).DisposeWith(disposable);
        this.Bind(ViewModel, vm => vm.DaySelections["4"], v => v.ThursdayButton.IsSelected).DisposeWith(disposable);
        this.Bind(ViewModel, vm => vm.DaySelections["5"], v => v.FridayButton.IsSelected).DisposeWith(disposable);
        this.Bind(ViewModel, vm => vm.DaySelections["6"], v => v.SaturdayButton.IsSelected).DisposeWith(disposable);

        // Day buttons visibility
        this.OneWayBind(ViewModel, vm => vm.WeekdayButtonsVisible, v => v.WeekdayGrid.IsVisible).DisposeWith(disposable);

        #region Binding Commands

        #region Day Mapping

        // Each click sends its button's fixed day key as the command parameter, so tapping
        // Wednesday runs DaySelected with "3".
        this.BindCommand(ViewModel, vm => vm.DaySelected, v => v.SundayButton, Observable.Return("0"), "Clicked").DisposeWith(disposable);
        this.BindCommand(ViewModel, vm => vm.DaySelected, v => v.MondayButton, Observable.Return("1"), "Clicked").DisposeWith(disposable);
        this.BindCommand(ViewModel, vm => vm.DaySelected, v => v.TuesdayButton, Observable.Return("2"), "Clicked").DisposeWith(disposable);
        this.BindCommand(ViewModel, vm => vm.DaySelected, v => v.WednesdayButton, Observable.Return("3"), "Clicked").DisposeWith(disposable);
        this.BindCommand(ViewModel, vm => vm.DaySelected, v => v.ThursdayButton, Observable.Return("4"), "Clicked").DisposeWith(disposable);
        this.BindCommand(ViewModel, vm => vm.DaySelected, v => v.FridayButton, Observable.Return("5"), "Clicked").DisposeWith(disposable);
        this.BindCommand(ViewModel, vm => vm.DaySelected, v => v.SaturdayButton, Observable.Return("6"), "Clicked").DisposeWith(disposable);
        this.BindCommand(ViewModel, vm => vm.DeleteSelectedSchedule, v => v.DeleteScheduleButton, "Clicked").DisposeWith(disposable);

        #endregion

        // Header bar button setup
        this.BindCommand(ViewModel, vm => vm.BackCommand, v => v.BackButton, "Clicked").DisposeWith(disposable);
        this.BindCommand(ViewModel, vm => vm.SaveCommand, v => v.SaveButton, "Clicked").DisposeWith(disposable);

        // Fan Speed and Lighting setup
        this.BindCommand(ViewModel, vm => vm.EditFanSpeedOrLightingCommand, v => v.EditFanSpeedGestureRecognizer).DisposeWith(disposable);
        // Both gesture recognizers run the same command, so tapping either row opens the same
        // combined popup.
        this.BindCommand(ViewModel, vm => vm.EditFanSpeedOrLightingCommand, v => v.EditLightingGestureRecognizer).DisposeWith(disposable);

        #endregion

        #region Loading setup

        // IsLoading is an observable on the view model, and its values go straight into the
        // spinner's visibility.
        ViewModel.IsLoading.BindTo(this, v => v.LoadingSpinner.IsVisible).DisposeWith(disposable);

        #endregion

        #region Fan Speed and Lighting navigation handler

        // Runs each time the view model raises this interaction. Its output is a nullable (fan
        // speed, lighting) pair.
        ViewModel.EditFanSpeedAndLightingInteraction.RegisterHandler(
          async interaction => {
            // Seeds the popup with the current selections. A null fan speed becomes the enum's
            // default value, and a null lighting mode becomes Mid.
            var contentViewModel = new EditScheduleFanSpeedAndLightingViewModel
            {
              SelectedFanSpeedMode = ViewModel.SelectedFanSpeed.GetValueOrDefault(),
              SelectedLightingMode = ViewModel.SelectedLightingMode.GetValueOrDefault(DisplayIntensity.Mid)
            };

            var content = new EditScheduleFanSpeedAndLightingContent(contentViewModel, stringProvider);
            var modal = new EditScheduleFanSpeedAndLightingView(content);

            // The popup is already on screen before the wait starts, so both paths below must pop
            // it.
            await App.Navigator.PushPopupAsync(modal);

            try
            {
              // Waits until the popup's view model reports a result. If that task faults, control
              // goes to the catch branch.
              var result = await contentViewModel.DidComplete;

              await App.Navigator.PopPopupAsync();
              // The popup is popped before the output is set, so the view model resumes with the
              // popup already closed.
              interaction.SetOutput(result);
            }
            // you can return default(TResult) if you don't want to return anything.
            catch (Exception)
            {
              await App.Navigator.PopPopupAsync();
              // Sets null as the output, so the view model can tell that no choice came back.
              interaction.SetOutput(default((AirFanPowerLevel fanSpeed, DisplayIntensity lightingMode)?));
            }

          }).DisposeWith(disposable);

        #endregion
      }, null);
    }

  }
}
