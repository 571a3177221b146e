/*
 * On appearing, the page logs a page view, sizes the seven weekday buttons as equal squares that
 * fit across the screen width without exceeding the grid's row height, and then tells the view
 * model to show them. Helper methods fade the area-mode controls, or any given view, to full or
 * reduced opacity and set the area-mode button's enabled flag.
 */
using System.Threading.Tasks;
using Obroria.Controls;
using Obroria.RobotCore;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obroria.Ui.ProductControl.Scheduling
{
    public partial class EditSchedulePage : ObroriaContentPage<EditSchedulePageViewModel>
    {
        protected override void OnAppearing()
        {
            base.OnAppearing();
            _analyticsService.TrackPageView(AnalyticsConstants.ProductControl.EditSchedulePage);

            var width = DeviceDisplay.MainDisplayInfo.Width;
            var density = DeviceDisplay.MainDisplayInfo.Density;
            // Display width is in physical pixels; dividing by density gives device-independent
            // units, the same units as the grid spacing and container padding.
            var deviceIndependentWidth = width / density;

            var horizontalSpacing = WeekdayGrid.ColumnSpacing;
            var padding = MainContainer.Padding.Left + MainContainer.Padding.Right;
            var rowHeight = WeekdayGrid.RowDefinitions[0].Height.Value;

            // Seven buttons share the width with six gaps between them. For example, width 400,
            // spacing 8 and padding 32 give (400 - 48 - 32) / 7 ≈ 45.7.
            var buttonSize = (deviceIndependentWidth - 6 * horizontalSpacing - padding) / 7;
            // Capped at the first row's height so each square button still fits inside its row.
            buttonSize = buttonSize > rowHeight ? rowHeight : buttonSize;

            SundayButton.HeightRequest = buttonSize;
            SundayButton.WidthRequest = buttonSize;
            MondayButton.HeightRequest = buttonSize;
            MondayButton.WidthRequest = buttonSize;
            TuesdayButton.HeightRequest = buttonSize;
            TuesdayButton.WidthRequest = buttonSize;
            WednesdayButton.HeightRequest = buttonSize;
            WednesdayButton.WidthRequest = buttonSize;
            ThursdayButton.HeightRequest = buttonSize;
            ThursdayButton.WidthRequest = buttonSize;
            FridayButton.HeightRequest = buttonSize;
            FridayButton.WidthRequest = buttonSize;
            SaturdayButton.HeightRequest = buttonSize;
            SaturdayButton.WidthRequest = buttonSize;
            // Visibility is switched on only after every button has been given its size.
            ViewModel.WeekdayButtonsVisible = true;
        }

        private async Task ToggleAreaModeButtonDisableState(bool isEnabled)
        {
            var fadeOpacity = isEnabled ? 1 : 0.35;

            // The two fades run one after the other, and the undefined-zones text changes only
            // once both have finished.
            await AreaModeButton.FadeTo(fadeOpacity, OPTIONS_UPDATE_ANIMATION_DURATION);
            await ScheduleAreaModeText.FadeTo(fadeOpacity, OPTIONS_UPDATE_ANIMATION_DURATION);
            ZonesUndefinedText.IsVisible = !isEnabled;
        }

        /// <summary>
        /// Nothing is awaited here: the method only sets the enabled flag and returns an already
        /// completed task.
        /// </summary>
        private Task DefaultStateForNoAreasSet(bool buttonEnabled)
        {
            AreaModeButton.IsEnabled = buttonEnabled;

            return Task.CompletedTask;
        }

        private async Task ToggleDisableState(bool isEnabled, View view)
        {
            var fadeOpacity = isEnabled ? 1 : 0.35;

            await view.FadeTo(fadeOpacity, OPTIONS_UPDATE_ANIMATION_DURATION);
        }
    }
}
