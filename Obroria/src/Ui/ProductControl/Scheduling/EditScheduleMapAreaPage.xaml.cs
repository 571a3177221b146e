/*
 * Backs the page for editing a schedule's map areas. It shows the view model's title, schedule
 * name, days, start time, fan speed image and map data on the view, and routes the back and save
 * buttons to commands. Areas picked on the map widget go back to the view model. All bindings and
 * subscriptions are made inside WhenActivated and disposed with that activation, so they live only
 * while the page is active. A page view is recorded every time the page appears.
 */
using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Obroria.Controls;
using Obroria.Internationalization;
using Obroria.RobotCore;
using Obroria.RobotCore.Models.Mapping;
using Obroria.Ui.Mapping;
using Obroria.Utils;
using ReactiveUI;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obroria.Ui.ProductControl.Scheduling
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EditScheduleMapAreaPage : ObroriaContentPage<EditScheduleMapAreaPageViewModel>
    {
        private readonly IAnalyticsService _analyticsService;
        private readonly ICultureService _cultureService;
        private readonly DateUtilsInterface _dateUtilsInterface;

        public EditScheduleMapAreaPage(EditScheduleMapAreaPageViewModel viewModel, IAnalyticsService analyticsService,
            ICultureService cultureService, DateUtilsInterface dateUtilsInterface)
        {
            InitializeComponent();
            _analyticsService = analyticsService;
            // ViewModel is set here, before the page can activate, so the bindings registered
            // below have a source when WhenActivated runs.
            ViewModel = viewModel;
            _cultureService = cultureService;
            _dateUtilsInterface = dateUtilsInterface;

            this.WhenActivated(disposable =>
            {
                this.OneWayBind(ViewModel, vm => vm.PageTitle, v => v.PageTitleLabel.Text).DisposeWith(disposable);
                this.OneWayBind(ViewModel, vm => vm.Schedule.ScheduleName, v => v.ScheduleName.Text)
                    .DisposeWith(disposable);
                this.OneWayBind(ViewModel, vm => vm.FanSpeedModeImage, v => v.FanSpeedImage.Source)
                    .DisposeWith(disposable);

                this.OneWayBind(ViewModel, vm => vm.MapUpdateData, v => v.MapWidget.MapUpdateData)
                    .DisposeWith(disposable);
                this.OneWayBind(ViewModel, vm => vm.DockLocationData, v => v.MapWidget.DockLocationData)
                    .DisposeWith(disposable);
                this.OneWayBind(ViewModel, vm => vm.RobotLocationData, v => v.MapWidget.RobotLocationData)
                    .DisposeWith(disposable);
                this.OneWayBind(ViewModel, vm => vm.AreaListData, v => v.MapWidget.AreaListData)
                    .DisposeWith(disposable);
                this.OneWayBind(ViewModel, vm => vm.SelectedCleanAreasLimit, v => v.MapWidget.SelectedCleanAreasLimit)
                    .DisposeWith(disposable);
                this.OneWayBind(ViewModel, vm => vm.SelectedAreas, v => v.MapWidget.SelectedAreas)
                    .DisposeWith(disposable);
                // The day collection is turned into display text through the culture service, so
                // the label follows the current culture's day names.
                this.OneWayBind(ViewModel, vm => vm.Schedule.DaysOfWeek, v => v.ScheduleDaysLabel.Text,
                        daysOfWeek => DateUtils.ConvertDaysToString(daysOfWeek, _cultureService))
                    .DisposeWith(disposable);
                // StartTime is held as a string. It is parsed with DateTime.Parse and reformatted
                // with the device's time format, so a value that cannot be parsed throws a
                // FormatException while binding.
                this.OneWayBind(ViewModel, vm => vm.Schedule.StartTime, v => v.ScheduleTime.Text,
                        startTime =>
                            DateTime.Parse(startTime).ToString(_dateUtilsInterface.GetDeviceTimeFormat()))
                    .DisposeWith(disposable);

                this.BindCommand(ViewModel, vm => vm.BackCommand, v => v.BackButton, "Clicked")
                    .DisposeWith(disposable);
                this.BindCommand(ViewModel, vm => vm.SaveCommand, v => v.SaveButton, "Clicked")
                    .DisposeWith(disposable);

                // IsLoading is an observable rather than a property, so it is bound directly and
                // each emitted value shows or hides the spinner.
                ViewModel.IsLoading.BindTo(this, v => v.LoadingSpinner.IsVisible).DisposeWith(disposable);

                // Wrapping the event in an observable attaches the handler on subscribe and
                // detaches it on disposal, so map selections stop reaching the view model once the
                // page deactivates.
                Observable.FromEventPattern<MappingWidget.MappingWidgetSelectedAreasEventArgs>(
                        handler => MapWidget.MapSelectedAreasHandler += handler,
                        handler => MapWidget.MapSelectedAreasHandler -= handler)
                    .Subscribe(x =>
                    {
                        ViewModel.AreasSelected(x.EventArgs.SelectedAreas);
                    }).DisposeWith(disposable);

                // The save button's enabled state follows every CanExecute value of the view model
                // passed to the constructor.
                viewModel.SaveCommand.CanExecute.Subscribe(canExecute => { SaveButton.IsEnabled = canExecute; })
                    .DisposeWith(disposable);
            });
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // This runs on each appearance, so returning to the page records another view.
            _analyticsService.TrackPageView(AnalyticsConstants.ProductControl.EditMapSchedulePage);
        }
    }
}
