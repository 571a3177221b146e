/*
 * Shows a schedule editor for picking an air fan power level and a display intensity, each as a
 * radio-button list built from the view model's modes. On activation it fills both lists with
 * localized entries, preselects the buttons matching the view model's current values, two-way
 * binds the selections and wires the Apply and Cancel buttons. Closing the popup runs the same
 * cancel command.
 */
using System;
using System.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Obroria.Internationalization;
using Obroria.RobotCore.Models;
using Obroria.Signalers;
using Obroria.Utils;
using ReactiveUI;
using ReactiveUI.XamForms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using RadioButtonContent = Obroria.Controls.RadioButtonContent;

namespace Obroria.Ui.ProductControl.Scheduling
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EditScheduleFanSpeedAndLightingContent : ObroriaContentView<EditScheduleFanSpeedAndLightingViewModel>
    {
        public EditScheduleFanSpeedAndLightingContent(
            EditScheduleFanSpeedAndLightingViewModel viewModel,
            IStringProvider stringProvider)
        {
            InitializeComponent();

            ViewModel = viewModel;

            this.WhenActivated(disposable =>
            {
                // Each title comes from the string key "air_power_level_" plus the mode's enum
                // member value, and the mode itself is kept in Data for matching and binding.
                this.OneWayBind(ViewModel, vm => vm.FanSpeedModes, v => v.FanSpeedModes.RadioButtonList,
                    modes => modes.Select(mode => new RadioButtonContent
                    {
                        Title = stringProvider.GetString($"air_power_level_{mode.GetEnumMemberValue()}"),
                        Data = mode
                    }).ToList()).DisposeWith(disposable);

                this.OneWayBind(ViewModel, vm => vm.LightingModes, v => v.LightingModes.RadioButtonList,
                    modes => modes.Select(mode => new RadioButtonContent
                    {
                        Title = stringProvider.GetString($"display_intensity_{mode.GetEnumMemberValue()}"),
                        Data = mode,
                        ImageSrc = mode == DisplayIntensity.Auto ? "icon_white_nightmode_on" : "icon_white_nightmode_off"
                    }).ToList()).DisposeWith(disposable);

                // These lookups need the lists already filled by the bindings above, and First
                // throws if no button holds the view model's current value. They run before the
                // two-way binds that follow.
                FanSpeedModes.SelectedButton = FanSpeedModes.RadioButtonList.First(b => (AirFanPowerLevel)b.Data == ViewModel.SelectedFanSpeedMode);
                LightingModes.SelectedButton = LightingModes.RadioButtonList.First(b => (DisplayIntensity)b.Data == ViewModel.SelectedLightingMode);
                    
                this.Bind(ViewModel, vm => vm.SelectedFanSpeedMode, v => v.FanSpeedModes.SelectedButton.Data).DisposeWith(disposable);
                this.Bind(ViewModel, vm => vm.SelectedLightingMode, v => v.LightingModes.SelectedButton.Data).DisposeWith(disposable);

                this.BindCommand(ViewModel, vm => vm.ApplyCommand, v => v.ApplyButton).DisposeWith(disposable);
                this.BindCommand(ViewModel, vm => vm.CancelCommand, v => v.CancelButton).DisposeWith(disposable);
            });
        }

        /// <summary>
        /// Closing the popup is handled as a cancel, and the task completes when the cancel command
        /// finishes.
        /// </summary>
        public async Task OnClosePopup()
        {
            await ViewModel.CancelCommand.Execute(Unit.Default);
        }
    }
}
