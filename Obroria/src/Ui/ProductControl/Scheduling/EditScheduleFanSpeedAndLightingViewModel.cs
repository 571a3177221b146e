/*
 * View model for choosing a fan power level and a display intensity, both starting at Auto. Its
 * result is a task: Apply completes it with the selected pair, and Cancel completes it with null.
 * A caller can await DidComplete to learn the outcome.
 */
using System.Collections.Generic;
using System.Reactive;
using System.Threading.Tasks;
using ReactiveUI;
using Obroria.RobotCore.Models;


namespace Obroria.Ui.ProductControl.Scheduling
{
    public class EditScheduleFanSpeedAndLightingViewModel
    {
        public ReactiveCommand<Unit, Unit> ApplyCommand { get; set; }
        public ReactiveCommand<Unit, Unit> CancelCommand { get; set; }
        /// <summary>
        /// Awaitable outcome: the tuple of selections on apply, or null on cancel.
        /// </summary>
        public readonly Task<(AirFanPowerLevel fanSpeedMode, DisplayIntensity lightingMode)?> DidComplete;

		public List<AirFanPowerLevel> FanSpeedModes = new List<AirFanPowerLevel>()
		{
			AirFanPowerLevel.Level_One,
			AirFanPowerLevel.Level_Two,
			AirFanPowerLevel.Level_Three,
			AirFanPowerLevel.Level_Four,
			AirFanPowerLevel.Level_Five,
			AirFanPowerLevel.Auto

		};

		public List<DisplayIntensity> LightingModes = new List<DisplayIntensity>()
		{
			DisplayIntensity.Auto,
			DisplayIntensity.Bright,
			DisplayIntensity.Off
		};

		//The selected mode
		public AirFanPowerLevel SelectedFanSpeedMode { get; set; } = AirFanPowerLevel.Auto;

		public DisplayIntensity SelectedLightingMode { get; set; } = DisplayIntensity.Auto;

        public EditScheduleFanSpeedAndLightingViewModel()
        {
            var didCompleteSource = new TaskCompletionSource<(AirFanPowerLevel fanSpeedMode, DisplayIntensity lightingMode)?>();
            DidComplete = didCompleteSource.Task;

			ApplyCommand = ReactiveCommand.Create(() =>
            {
					// The selections are read when Apply runs, not when the command is created. A
					// task completion source completes only once, so a second Apply or Cancel
					// would throw.
					didCompleteSource.SetResult((SelectedFanSpeedMode, SelectedLightingMode));
            });

            CancelCommand = ReactiveCommand.Create(() =>
           {
               didCompleteSource.SetResult(null);
           });
        }
    }
}
