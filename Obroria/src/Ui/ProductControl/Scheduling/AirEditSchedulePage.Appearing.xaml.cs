/*
 * Sizes the seven weekday buttons of the schedule editing page when it appears, and fades a view
 * to show whether it is enabled. OnAppearing records a page view, computes a square button size
 * from the display width in device-independent units, then makes the buttons visible through the
 * view model.
 */
namespace Obroria.Ui.ProductControl.Scheduling
{
    using System.Threading.Tasks;
    using RobotCore;
    using Xamarin.Essentials;
    using Xamarin.Forms;

    public partial class AirEditSchedulePage : ObroriaContentPage<AirEditSchedulePageViewModel>
    {
        /// <summary>
        /// Changes the size of the Weekday buttons based on the Columns and Margins as well as the height of the Grid Row
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            _analyticsService.TrackPageView(AnalyticsConstants.ProductControl.EditSchedulePage);

            var screenWidth = DeviceDisplay.MainDisplayInfo.Width;
            var deviceDensity = DeviceDisplay.MainDisplayInfo.Density;

            // Dividing physical pixels by density gives device-independent units, the units layout
            // sizes use; for example 1080 / 3 = 360.
            var adjustedWidth = screenWidth / deviceDensity;
            var columnSpacing = WeekdayGrid.ColumnSpacing;
            var widthOfPagePaddingAndMargins = MainContainer.Padding.Left + MainContainer.Padding.Right;
            var gridRowHeight = WeekdayGrid.RowDefinitions[0].Height.Value;
            // Seven buttons share the width with six gaps between them; width 360, spacing 5 and
            // padding 20 give (360 - 30 - 20) / 7 ≈ 44.3.
            var buttonWidth = (adjustedWidth - 6 * columnSpacing - widthOfPagePaddingAndMargins) / 7;
            // Caps the size at the row height so the square buttons fit inside the row.
            buttonWidth = buttonWidth > gridRowHeight ? gridRowHeight : buttonWidth;
            SundayButton.HeightRequest = buttonWidth;
            SundayButton.WidthRequest = buttonWidth;
            MondayButton.HeightRequest = buttonWidth;
            MondayButton.WidthRequest = buttonWidth;
            TuesdayButton.HeightRequest = buttonWidth;
            TuesdayButton.WidthRequest = buttonWidth;
            WednesdayButton.HeightRequest = buttonWidth;
            WednesdayButton.WidthRequest = buttonWidth;
            ThursdayButton.HeightRequest = buttonWidth;
            ThursdayButton.WidthRequest = buttonWidth;
            FridayButton.HeightRequest = buttonWidth;
            FridayButton.WidthRequest = buttonWidth;
            SaturdayButton.HeightRequest = buttonWidth;
            SaturdayButton.WidthRequest = buttonWidth;
            // Visibility is switched on only after every button size has been set.
            ViewModel.WeekdayButtonsVisible = true;
        }

        private async Task ToggleDisableState(bool isEnabled, View view)
        {
            // Disabled views are faded to 0.35 opacity rather than hidden.
            var fadeOpacity = isEnabled ? 1 : 0.35;
            await view.FadeTo(fadeOpacity, OPTIONS_UPDATE_ANIMATION_DURATION);
        }
    }
}
