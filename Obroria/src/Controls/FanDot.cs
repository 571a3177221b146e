using Obroria.RobotCore.Models;
using Xamarin.Forms;

namespace Obroria.Controls
{
    /// <summary>
    /// One dot of the fan speed widget, for one fan power level: filled while enabled (at or below
    /// the chosen level) and ringed while selected.
    /// </summary>
    public class FanDot : Frame
    {
        public enum FanDotSelectionState
        {
            None,
            Selected
        }

        public enum FanDotEnabledState
        {
            Enabled,
            Disabled
        }

        public FanDot()
        {
            HasShadow = false;
            Padding = 0;
            CornerRadius = 8;
            HeightRequest = 16;
            WidthRequest = 16;
            CreateFanDot(FanDotSelectionState.None, FanDotEnabledState.Disabled);
        }

        public AirFanPowerLevel FanMode { get; set; }

        public void CreateFanDot(FanDotSelectionState selectionState, FanDotEnabledState enabledState)
        {
            BackgroundColor = enabledState == FanDotEnabledState.Enabled ? ObroriaColor.FanControlBlue : ObroriaColor.DarkNavy;
            BorderColor = selectionState == FanDotSelectionState.Selected ? Color.White : Color.Transparent;
        }
    }
}
