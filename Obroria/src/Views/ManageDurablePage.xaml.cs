/*
 * Binds a Xamarin.Forms settings page to its ReactiveUI view model. The constructor builds the
 * XAML controls, stores the view model and analytics service, and registers an activation block.
 * Each time the page activates, that block sets up two-way and one-way property bindings, command
 * bindings on buttons, an entry, pickers and tap gesture recognizers, and several view-model
 * observables subscribed only for their side effects. Every binding and subscription is added to
 * the activation's disposable, so they all end together when the page deactivates and are rebuilt
 * on the next activation.
 */
using System;
using System.Reactive.Disposables;
using Obroria.Controls;
using Obroria.Ui;
using Obroria.ViewModels;
using ReactiveUI;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Obroria.RobotCore;
using System.Reactive.Linq;

namespace Obroria.Views
{
    public partial class ManageDurablePage : ObroriaContentPage<ManageDurableViewModel>, IAppStateAware
    {
        private bool Subscribed = false;

        /// <summary>
        /// The view model is assigned before the activation block is registered, so the bindings
        /// inside it always have a view model to attach to.
        /// </summary>
        public ManageDurablePage(ManageDurableViewModel viewModel, IAnalyticsService analyticsService)
        {
            // Must run first, because it creates the named XAML elements such as TimezonePicker
            // that the following lines use.
            InitializeComponent();
            ViewModel = viewModel;
            _analyticsService = analyticsService;
            // On iOS, WhenFinished makes the picker commit its selection only when the user
            // finishes choosing, not on every wheel position it scrolls past.
            TimezonePicker.On<iOS>().SetUpdateMode(UpdateMode.WhenFinished);
            // The lambda runs on each activation. The disposable it receives is disposed on
            // deactivation, which releases everything registered with DisposeWith below.
            this.WhenActivated(disposable =>
            {
                // An empty Subscribe runs the observable's pipeline for its side effects and
                // discards the values. The subscription lives only until deactivation.
                ViewModel.ConnectedDeviceObservable.Subscribe().DisposeWith(disposable);
                ViewModel.TimezoneListObservable.Subscribe().DisposeWith(disposable);
                ViewModel.LoadingSpinnerVisibleObservable.Subscribe().DisposeWith(disposable);
                // The spinner's visibility and its running animation follow the same observable,
                // so the spinner is shown and animated together.
                ViewModel.LoadingSpinnerVisibleObservable.BindTo(this, v => v.LoadingSpinner.IsVisible).DisposeWith(disposable);
                ViewModel.LoadingSpinnerVisibleObservable.BindTo(this, v => v.LoadingSpinner.IsRunning).DisposeWith(disposable);
                // Bind is two-way, so a change on either the view model or the control side is
                // pushed to the other.
                this.Bind(ViewModel, vm => vm.FirmwareIsVisible, v => v.FirmwareStatus.IsVisible).DisposeWith(disposable);
                this.Bind(ViewModel, vm => vm.StatusIsVisible, v => v.DurableStatus.IsVisible).DisposeWith(disposable);
                this.Bind(ViewModel, vm => vm.DurableName, v => v.DurableNameLabel.Text).DisposeWith(disposable);
                this.Bind(ViewModel, vm => vm.EditedDurableName, v => v.EditDurableNameEntry.Text).DisposeWith(disposable);
                this.Bind(ViewModel, vm => vm.IsEditingDurableName, v => v.EditDurableNameContainer.IsVisible).DisposeWith(disposable);
                this.Bind(ViewModel, vm => vm.DurableModelNumber, v => v.DurableModelNumber.Text).DisposeWith(disposable);
                this.Bind(ViewModel, vm => vm.DurableSerialNumber, v => v.DurableSerialNumber.Text).DisposeWith(disposable);
                this.Bind(ViewModel, vm => vm.DurableImage, v => v.DurableImage.Source).DisposeWith(disposable);
                this.Bind(ViewModel, vm => vm.DashReplenishmentCommandLabel, v => v.DashReplenishmentLabel.Text).DisposeWith(disposable);
                this.Bind(ViewModel, vm => vm.IsDrsEnabled, v => v.DashReplenishmentFrame.IsVisible).DisposeWith(disposable);
                this.Bind(ViewModel, vm => vm.IsReplenishmentManagementEnabled, v => v.ReplenishmentManagementFrame.IsVisible).DisposeWith(disposable);
                this.Bind(ViewModel, vm => vm.RobotLanguageLabel, v => v.RobotLanguageLabel.Text).DisposeWith(disposable);
                this.Bind(ViewModel, vm => vm.LanguageUpdateLabel, v => v.LanguageUpdateLabel.Text).DisposeWith(disposable);
                this.Bind(ViewModel, vm => vm.LanguageUpdateInProgress, v => v.LanguageUpdateStatusLayout.IsVisible).DisposeWith(disposable);
                this.Bind(ViewModel, vm => vm.LanguageUpdateButtonEnabled, v => v.RobotLanguageFrame.IsEnabled).DisposeWith(disposable);
                this.Bind(ViewModel, vm => vm.CurrLanguage, v => v.CurrLanguageLabel.Text).DisposeWith(disposable);
                // OneWayBind only copies view-model changes to the view, never back.
                this.OneWayBind(ViewModel, vm => vm.InProgressImageSource, v => v.InProgressGif.Source).DisposeWith(disposable);
                this.BindCommand(ViewModel, vm => vm.CancelDurableNameCommand, v => v.CancelNameEditButton).DisposeWith(disposable);
                this.BindCommand(ViewModel, vm => vm.SaveDurableNameCommand, v => v.SaveNameEditLabel).DisposeWith(disposable);
                this.Bind(ViewModel, vm => vm.IsSliderEnabled, v => v.RobotVoiceSettingsSlider.IsEnabled).DisposeWith(disposable);
                this.Bind(ViewModel, vm => vm.RobotVolumeSliderValue, v => v.RobotVoiceSettingsSlider.Value).DisposeWith(disposable);
                this.Bind(ViewModel, vm => vm.VolumeStatusImage, v => v.VolumeStatusImage.Source).DisposeWith(disposable);
                this.Bind(ViewModel, vm => vm.EnabledDisabledSliderColor, v => v.VolumeStatusImage.TintColor).DisposeWith(disposable);
                // The converter passed as the last argument turns the boolean into the Color that
                // the frame background needs.
                this.OneWayBind(ViewModel, vm => vm.IsSliderEnabled, v => v.RobotVoiceSliderFrame.BackgroundColor, SetEnabledFrameColor).DisposeWith(disposable);
                this.Bind(ViewModel, vm => vm.AreRobotVoiceSettingsVisible, v => v.RobotVoiceSettingsFrame.IsVisible).DisposeWith(disposable);
                // Saving is triggered both by tapping the save label and by the entry's Completed
                // event, raised when the user confirms input from the keyboard.
                this.BindCommand(ViewModel, vm => vm.SaveDurableNameCommand, v => v.EditDurableNameEntry, nameof(RoundedClearEntry.Completed)).DisposeWith(disposable);

                // This is the inverse of the container binding above, so the two controls swap.
                // For example, IsEditingDurableName true shows EditDurableNameContainer and hides
                // ShowDurableNameControl.
                this.OneWayBind(ViewModel, vm => vm.IsEditingDurableName, v => v.ShowDurableNameControl.IsVisible, isEditing => !isEditing).DisposeWith(disposable);
                this.BindCommand(ViewModel, vm => vm.EditDurableNameCommand, v => v.EditDurableNameButton, nameof(Button.Clicked)).DisposeWith(disposable);
                // No event name is given, so ReactiveUI picks its default command binding for the
                // gesture recognizer, as it does for the following recognizers.
                this.BindCommand(ViewModel, vm => vm.FirmwareSelectedCommand, v => v.FirmwareGestureRecognizer).DisposeWith(disposable);
                this.BindCommand(ViewModel, vm => vm.WarrantySelectedCommand, v => v.WarrantyGestureRecognizer).DisposeWith(disposable);
                this.BindCommand(ViewModel, vm => vm.DashReplenishmentSelectedCommand, v => v.DashReplenishmentGestureRecognizer).DisposeWith(disposable);
                this.BindCommand(ViewModel, vm => vm.ReplenishmentManagementSelectedCommand, v => v.ReplenishmentManagementGestureRecognizer).DisposeWith(disposable);
                this.BindCommand(ViewModel, vm => vm.RemoveRobotSelectedCommand, v => v.RemoveRobotGestureRecognizer).DisposeWith(disposable);
                this.BindCommand(ViewModel, vm => vm.FactoryResetSelectedCommand, v => v.FactoryResetGestureRecognizer).DisposeWith(disposable);
                this.BindCommand(ViewModel, vm => vm.HelpAndSupportSelectedCommand, v => v.HelpAndSupportGestureRecognizer).DisposeWith(disposable);
                this.BindCommand(ViewModel, vm => vm.WifiSettingsSelectedCommand, v => v.WifiSettingsGestureRecognizer).DisposeWith(disposable);
                this.BindCommand(ViewModel, vm => vm.RobotLanguageSelectedCommand, v => v.RobotLanguageGestureRecognizer).DisposeWith(disposable);
                // The same LanguageUpdateButtonEnabled flag drives the label text color, the arrow
                // tint and the frame background through separate converters, so the language row
                // changes its look together with its enabled state.
                this.OneWayBind(ViewModel, vm => vm.LanguageUpdateButtonEnabled, v => v.RobotLanguageLabel.TextColor, SetRobotLanguageColor).DisposeWith(disposable);
                this.OneWayBind(ViewModel, vm => vm.LanguageUpdateButtonEnabled, v => v.RobotLangArrow.TintColor, UpdateTintColor).DisposeWith(disposable);
                this.OneWayBind(ViewModel, vm => vm.LanguageUpdateButtonEnabled, v => v.RobotLanguageFrame.BackgroundColor, SetEnabledFrameColor).DisposeWith(disposable);

                TimezonePicker.On<iOS>().SetUpdateMode(UpdateMode.WhenFinished);
                DurableLanguagePicker.On<iOS>().SetUpdateMode(UpdateMode.WhenFinished);

                this.OneWayBind(ViewModel, vm => vm.AvailableTimezones, v => v.TimezonePicker.ItemsSource).DisposeWith(disposable);
                // SelectedTimezone is bound to SelectedIndex, so it is a position in
                // AvailableTimezones, not a timezone value. Picker uses -1 for no selection.
                this.Bind(ViewModel, vm => vm.SelectedTimezone, v => v.TimezonePicker.SelectedIndex).DisposeWith(disposable);
                this.Bind(ViewModel, vm => vm.TimezonePickerEnabled, v => v.TimezonePicker.IsEnabled).DisposeWith(disposable);
                // SelectedIndexChanged fires whenever the index changes, including when the
                // two-way binding sets it from the view model. A view-model change to
                // SelectedTimezone therefore also runs SaveTimezoneCommand.
                this.BindCommand(ViewModel, vm => vm.SaveTimezoneCommand, v => v.TimezonePicker, nameof(CustomPicker.SelectedIndexChanged)).DisposeWith(disposable);

                this.OneWayBind(ViewModel, vm => vm.DurableLanguageNames, v => v.DurableLanguagePicker.ItemsSource).DisposeWith(disposable);
                // CanChangeDurableLanguage shows or hides the label and the picker together.
                this.Bind(ViewModel, vm => vm.CanChangeDurableLanguage, v => v.DurableLanguageLabel.IsVisible).DisposeWith(disposable);
                this.Bind(ViewModel, vm => vm.CanChangeDurableLanguage, v => v.DurableLanguagePicker.IsVisible).DisposeWith(disposable);
                this.Bind(ViewModel, vm => vm.SelectedDurableLanguageIndex, v => v.DurableLanguagePicker.SelectedIndex).DisposeWith(disposable);
                this.Bind(ViewModel, vm => vm.DurableLanguagePickerEnabled, v => v.DurableLanguagePicker.IsEnabled).DisposeWith(disposable);
                // As with the timezone picker, every index change, whether made by the user or by
                // the binding, executes SaveDurableLanguageCommand.
                this.BindCommand(ViewModel, vm => vm.SaveDurableLanguageCommand, v => v.DurableLanguagePicker, nameof(CustomPicker.SelectedIndexChanged)).DisposeWith(disposable);


                ViewModel.DisableOfflineItemsObservable.Subscribe().DisposeWith(disposable);
                // When the observable yields true, the frame becomes input-transparent and ignores
                // touches, so its tap recognizer cannot run its command. The frame's colors come
                // separately from the EnabledDisabled* properties further down.
                ViewModel.DisableOfflineItemsObservable.BindTo(this, v => v.WarrantySettingsFrame.InputTransparent).DisposeWith(disposable);

                // The flag is inverted, so a page with no replenishable thing makes the frame
                // ignore touches.
                ViewModel.WhenAnyValue(vm => vm.HasReplenishableThing, has => !has).BindTo(this, v => v.DashReplenishmentFrame.InputTransparent).DisposeWith(disposable);
                // The colors are taken from the constructor's viewModel argument each time the
                // flag changes. For example, HasReplenishableThing false gives
                // DisabledBackgroundColor here, DisabledArrowColor on the arrow and
                // DisabledLabelColor on the label.
                ViewModel.WhenAnyValue(vm => vm.HasReplenishableThing, has => has ? viewModel.EnabledBackgroundColor : viewModel.DisabledBackgroundColor).BindTo(this, v => v.DashReplenishmentFrame.BackgroundColor).DisposeWith(disposable);
                ViewModel.WhenAnyValue(vm => vm.HasReplenishableThing, has => has ? viewModel.EnabledArrowColor : viewModel.DisabledArrowColor).BindTo(this, v => v.DashReplenishmentArrow.TintColor).DisposeWith(disposable);
                ViewModel.WhenAnyValue(vm => vm.HasReplenishableThing, has => has ? viewModel.EnabledLabelColor : viewModel.DisabledLabelColor).BindTo(this, v => v.DashReplenishmentLabel.TextColor).DisposeWith(disposable);
                // Remove, factory reset and help follow the same offline flag as the warranty
                // frame, so all four become untouchable at once.
                ViewModel.DisableOfflineItemsObservable.BindTo(this, v => v.RemoveRobotFrame.InputTransparent).DisposeWith(disposable);
                ViewModel.DisableOfflineItemsObservable.BindTo(this, v => v.FactoryResetFrame.InputTransparent).DisposeWith(disposable);
                ViewModel.DisableOfflineItemsObservable.BindTo(this, v => v.HelpFrame.InputTransparent).DisposeWith(disposable);
                // Background, arrow and label colors for the four offline-sensitive rows each come
                // from one shared view-model property, so the rows always look alike.
                this.OneWayBind(ViewModel, vm => vm.EnabledDisabledBackgroundColor, v => v.WarrantySettingsFrame.BackgroundColor).DisposeWith(disposable);
                this.OneWayBind(ViewModel, vm => vm.EnabledDisabledBackgroundColor, v => v.RemoveRobotFrame.BackgroundColor).DisposeWith(disposable);
                this.OneWayBind(ViewModel, vm => vm.EnabledDisabledBackgroundColor, v => v.FactoryResetFrame.BackgroundColor).DisposeWith(disposable);
                this.OneWayBind(ViewModel, vm => vm.EnabledDisabledBackgroundColor, v => v.HelpFrame.BackgroundColor).DisposeWith(disposable);
                this.OneWayBind(ViewModel, vm => vm.EnabledDisabledArrowColor, v => v.WarrantyArrow.TintColor).DisposeWith(disposable);
                this.OneWayBind(ViewModel, vm => vm.EnabledDisabledArrowColor, v => v.RemoveRobotArrow.TintColor).DisposeWith(disposable);
                this.OneWayBind(ViewModel, vm => vm.EnabledDisabledArrowColor, v => v.FactoryResetArrow.TintColor).DisposeWith(disposable);
                this.OneWayBind(ViewModel, vm => vm.EnabledDisabledArrowColor, v => v.HelpArrow.TintColor).DisposeWith(disposable);
                this.OneWayBind(ViewModel, vm => vm.EnabledDisabledLabelColor, v => v.WarrantyLabel.TextColor).DisposeWith(disposable);
                this.OneWayBind(ViewModel, vm => vm.EnabledDisabledLabelColor, v => v.RemoveDurableLabel.TextColor).DisposeWith(disposable);
                this.OneWayBind(ViewModel, vm => vm.EnabledDisabledLabelColor, v => v.FactoryResetLabel.TextColor).DisposeWith(disposable);
                this.OneWayBind(ViewModel, vm => vm.EnabledDisabledLabelColor, v => v.HelpLabel.TextColor).DisposeWith(disposable);
                // The label's text is also bound one-way from the view model, in addition to its
                // text color above.
                this.OneWayBind(ViewModel, vm => vm.RemoveDurableLabel, v => v.RemoveDurableLabel.Text).DisposeWith(disposable);
                // The observable is created with a null argument and subscribed only for its side
                // effects, for as long as the page stays activated.
                ViewModel.GetFirmwareUpdateProgressObservable(null).Subscribe().DisposeWith(disposable);
            });
        }
    }
}
