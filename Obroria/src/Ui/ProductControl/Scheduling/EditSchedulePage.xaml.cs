/*
 * Code-behind for a modal page that edits a cleaning schedule. InitializeController wires the
 * back, save and delete buttons, the seven day toggles, the time picker and the name entry to
 * view-model commands, and ties validation labels and busy state to the loading spinner. When the
 * view model reports changed zones, OnZonesChanged shows or removes the cleaning-mode container
 * and resizes the area button, while HandleScheduleAreaOption switches the whole-home and area
 * texts and the wet/dry disclaimer. IsLoading.Local keeps back and save from acting during
 * loading, and ExitPage pops the modal and then records an analytics screen view.
 */
using System.Reactive.Linq;
using System.Threading.Tasks;
using Obroria.Controls;
using Obroria.RobotCore;
using SimpleInjector;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obroria.Ui.ProductControl.Scheduling
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EditSchedulePage : ObroriaContentPage<EditSchedulePageViewModel>
    {
        /// <summary>
        /// Length in milliseconds passed to ScaleTo when the area button is rescaled in
        /// UpdateScheduleAreaOptions.
        /// </summary>
        private const uint OPTIONS_UPDATE_ANIMATION_DURATION = 300;
        private readonly IAnalyticsService _analyticsService;
        public EditSchedulePage()
        {
            InitializeComponent();
            // Resolved once here and used by ExitPage after each pop.
            _analyticsService = Container.GetInstance<IAnalyticsService>();
        }

        /// <summary>
        /// Returning true in every case stops the platform from popping the page itself, so leaving
        /// goes only through ExitPage and not at all while loading; ExitPage is not awaited because
        /// this override is synchronous.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            if (!IsLoading.Local)
            {
                ExitPage();
            }
            return true;
        }

        public override void InitializeController()
        {
            BackButton.Command = new Command(async () =>
            {
                if (!IsLoading.Local)
                {
                    await ExitPage();
                }
            });
            DeleteScheduleButton.Command = new Command(OnDeleteScheduleCommand);
            SaveButton.Command = new Command(async () =>
            {
                await SaveChangesCommand();
            });

            SundayButton.BindCommand(ViewModel, model => model.SundayScheduleOptionChangedCommand);
            WednesdayButton.BindCommand(ViewModel, model => model.WednesdayScheduleOptionChangedCommand);
            SaturdayButton.BindCommand(ViewModel, model => model.SaturdayScheduleOptionChangedCommand);
            TuesdayButton.BindCommand(ViewModel, model => model.TuesdayScheduleOptionChangedCommand);
            MondayButton.BindCommand(ViewModel, model => model.MondayScheduleOptionChangedCommand);
            ThursdayButton.BindCommand(ViewModel, model => model.ThursdayScheduleOptionChangedCommand);
            FridayButton.BindCommand(ViewModel, model => model.FridayScheduleOptionChangedCommand);

            AreaModeButton.Command = new Command(async () => { await HandleScheduleAreaOption(ScheduleType.Area); });
            WholeMapButton.Command = new Command(async () => { await HandleScheduleAreaOption(ScheduleType.WholeHome); });

            // The lambda ignores the view model and only sets the button enabled whenever the
            // binder runs it.
            ViewModel.ActionBinder.Bind(vm => AreaModeButton.IsEnabled = true);
            ViewModel.ActionBinder.Bind(vm => WholeMapButton.IsEnabled = true);

            TimePicker.BindCommand(ViewModel, viewModel => viewModel.UpdateStartTimeCommand);
            NameEntry.BindCommand(ViewModel, viewModel => viewModel.NameChangedCommand);
            // Pressing enter in the name entry closes the keyboard instead of submitting.
            NameEntry.OnEnter = HideKeyboard;

            ViewModel.ActionBinder.Bind(vm => NameRequiredLabel.IsVisible = vm.ShowNameRequired);
            ViewModel.ActionBinder.Bind(vm => DayRequiredLabel.IsVisible = vm.ShowDayRequired);

            SubscribeToIsBusy(SaveButton, LoadingSpinner);
            SubscribeToIsBusy(BackButton, LoadingSpinner);
            SubscribeToIsBusy(DeleteScheduleButton, LoadingSpinner);

            // Takes the page Width as it is at the moment InitializeController runs.
            DurableCleaningModeContainer.ParentPageSize = this.Width;
            DurableCleaningModeContainer.ChangedSelectedValueCommand = ViewModel.CleanModeChangedCommand;

            WetDryModeDisclaimerText.IsVisible = false;
            WetDryModeDisclaimerTextBoxView.IsVisible = false;

            // The view model calls back through this delegate, so zone changes reach the layout
            // code below.
            ViewModel.CurrentZonesChanged = OnZonesChanged;
        }
        private async void OnZonesChanged()
        {
            // With no zones there is nothing to clean by area, so the mode container is taken out
            // of the layout, the hint is shown and the schedule is forced to WholeHome.
            if (ViewModel.CurrentZones.Count60Mins == 0)
            {
                MappingZoneContainer.Children.Remove(DurableCleaningModeContainer);

                ZonesUndefinedText.IsVisible = true;
                CleanModeContainer.IsVisible = false;
                WetDryModeDisclaimerText.IsVisible = false;
                WetDryModeDisclaimerTextBoxView.IsVisible = false;
                ScheduleAreaModeText.IsVisible = false;
                ViewModel.ScheduleType = ScheduleType.WholeHome;
            }
            else
            ZonesUndefinedText.IsVisible = false;

            // The Contains check stops the container from being added twice when zones change
            // repeatedly after being non-zero.
            if (!MappingZoneContainer.Children.Contains(DurableCleaningModeContainer) &&
            ViewModel.CurrentZones.Count60Mins > 0)
            {
                MappingZoneContainer.Children.Add(DurableCleaningModeContainer);
            }

            await UpdateScheduleAreaOptions();
        }

        private async Task UpdateScheduleAreaOptions()
        {
            // Besides skipping the resize, this return keeps the division below from dividing by
            // zero.
            if (ViewModel.CurrentZones.Count60Mins == 0)
            {
                return;
            }

            // Integer division: 3 zones give 33, 4 give 25, 5 give 20.
            int percentWidth = 100 / ViewModel.CurrentZones.Count60Mins;
            AreaModeButton.WidthRequest = percentWidth;

            // Only multiples of ten trigger the animation: 2 zones give 50, scaled to 50 / 10 /
            // 100 = 0.05; 5 zones give 0.02; 3 zones (33) skip it.
            if (percentWidth % 10 == 0)
            {
                await AreaModeButton.ScaleTo(percentWidth / 10d / 100, OPTIONS_UPDATE_ANIMATION_DURATION, Easing.CubicOut);
            }
        }
        private async Task SaveChangesCommand()
        {
            if (!IsLoading.Local)
            {
                // Save runs first and IsValid then decides whether to leave; when invalid the page
                // stays open.
                await ViewModel.SaveCommand.Execute(null);
                if (ViewModel.IsValid())
                {
                    await ExitPage();
                }
            }
        }

        private async Task ExitPage()
        {
            // Pops the topmost modal from the main page, and the screen is tracked only after the
            // pop finishes.
            await Application.Current.MainPage.Navigation.PopModalAsync();
            _analyticsService.TrackScreen(AnalyticsServiceConstants.CLEAN_OPTIONS_SCREEN);
        }

        private async Task HandleScheduleAreaOption(ScheduleType scheduleType)
        {
            // The type is stored before the visibility changes so the view model already holds the
            // choice.
            ViewModel.ScheduleType = scheduleType;

            if (scheduleType == ScheduleType.WholeHome)
            {
                ScheduleWholeMapModeText.IsVisible = true;
                ScheduleAreaModeText.IsVisible = false;

                // In both named branches the mode container's visibility follows whether
                // CurrentZones has any entries; only the texts and the disclaimer differ.
                ViewModel.ActionBinder.Bind(vm => CleanModeContainer.IsVisible = vm.CurrentZones.Count60Mins > 0);
                WetDryModeDisclaimerText.IsVisible = false;
                WetDryModeDisclaimerTextBoxView.IsVisible = false;
            }
            else if (scheduleType == ScheduleType.Area)
            {
                ScheduleWholeMapModeText.IsVisible = false;
                ScheduleAreaModeText.IsVisible = true;

                ViewModel.ActionBinder.Bind(vm => CleanModeContainer.IsVisible = vm.CurrentZones.Count60Mins > 0);

                WetDryModeDisclaimerText.IsVisible = true;
                WetDryModeDisclaimerTextBoxView.IsVisible = true;
            }
            else
            {
                // Any other ScheduleType hides the container at once and then registers the same
                // zone-count binding.
                CleanModeContainer.IsVisible = false;
                ViewModel.ActionBinder.Bind(vm => CleanModeContainer.IsVisible = vm.CurrentZones.Count60Mins > 0);
                WetDryModeDisclaimerText.IsVisible = false;
                WetDryModeDisclaimerTextBoxView.IsVisible = false;
            }
        }
    }
}
