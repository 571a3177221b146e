/*
 * Shows a row of tappable fan-speed dots next to an Auto toggle, and keeps both in sync with the
 * bindable FanMode. Setting FanMode, from code or a binding, selects the toggle only for Auto and
 * redraws every dot through UpdateFanDots. Taps on a dot or on the toggle set FanMode themselves
 * and then raise FanControlHandler with the new level, so values assigned from outside raise no
 * event.
 */
using System;
using Obroria.RobotCore.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obroria.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FanspeedDotsWidget : ContentView
    {
        /// <summary>
        /// Fires when a fanspeed mode like "Auto, Level 1, etc" gets tapped
        /// </summary>
        public event EventHandler<FanSpeedModeSelectedEventArgs> FanControlHandler;
        /// <summary>
        /// Xamarin.Forms runs this callback only when the stored value actually changes, so a
        /// binding that pushes the current value again leaves the toggle and dots as they are.
        /// </summary>
        public static readonly BindableProperty FanModeProperty =
            BindableProperty.Create(nameof(FanMode), typeof(AirFanPowerLevel), typeof(FanspeedDotsWidget), AirFanPowerLevel.Auto, BindingMode.OneWay,
                propertyChanged: (bindable, oldValue, newValue) => ((FanspeedDotsWidget)bindable).ApplyFanMode((AirFanPowerLevel)newValue));

        private void ApplyFanMode(AirFanPowerLevel value)
        {
            FanControlDotsToggleButton.IsSelected = value == AirFanPowerLevel.Auto;
            UpdateFanDots(value);
        }

        public AirFanPowerLevel FanMode
        {
            get => (AirFanPowerLevel)GetValue(FanModeProperty);
            // Bindings call SetValue directly and skip this setter; the property-changed callback
            // refreshes the toggle and dots for them.
            set
            {
                SetValue(FanModeProperty, value);
                // Calling ApplyFanMode here means a direct assignment redraws even when the value
                // is unchanged; when the value does change, the callback has already run it once.
                ApplyFanMode(value);
            }
        }

        /// <summary>
        /// The constructor reads this once, before any binding can apply, so the dots are built
        /// from the default of 5 and later values neither add nor remove dots.
        /// </summary>
        public static readonly BindableProperty NumberOfFanModesProperty =
           BindableProperty.Create(nameof(NumberOfFanModes), typeof(int), typeof(FanspeedDotsWidget), 5, BindingMode.OneWay);

        public int NumberOfFanModes
        {
            get => (int)GetValue(NumberOfFanModesProperty);
            set => SetValue(NumberOfFanModesProperty, value);
        }

        public FanspeedDotsWidget()
		{
	        InitializeComponent();

            // Every dot shares this one recognizer; the sender passed to OnFanDotTapped tells
            // which dot was tapped.
            var tapGestureRecognizer = new TapGestureRecognizer();
            tapGestureRecognizer.Tapped += OnFanDotTapped;

            for (var i = 0; i < NumberOfFanModes; i++)
            {
                var fanDot = new FanDot
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    FanMode = GetFanPowerLevel(i + 1),
                    AutomationId = $"FanDot{i + 1}"
                };
                fanDot.GestureRecognizers.Add(tapGestureRecognizer);
                // Dot i goes in column i of row 0, so Level_One sits in column 0 and the levels
                // run left to right.
                FanDotsGrid.Children.Add(fanDot, i, 0);
            }
        }

        /// <summary>
        /// Maps a 1-based dot position to its level, and anything outside 1 to 6 falls back to
        /// Level_One; with the default of five dots, Level_Six is never built.
        /// </summary>
        AirFanPowerLevel GetFanPowerLevel(int fanMode)
        {
            switch (fanMode)
            {
                case 1:
                    return AirFanPowerLevel.Level_One;
                case 2:
                    return AirFanPowerLevel.Level_Two;
                case 3:
                    return AirFanPowerLevel.Level_Three;
                case 4:
                    return AirFanPowerLevel.Level_Four;
                case 5:
                    return AirFanPowerLevel.Level_Five;
                case 6:
                    return AirFanPowerLevel.Level_Six;
                default:
                    return AirFanPowerLevel.Level_One;
            }
        }

        private void UpdateFanDots(AirFanPowerLevel selectedFanMode)
        {
            foreach (var cell in FanDotsGrid.Children)
            {
                // The cast expects FanDotsGrid to hold only FanDot children, because any other
                // child would leave fanDot null for the lines below.
                var fanDot = cell as FanDot;
                var fanDotSelectionState = FanDot.FanDotSelectionState.None;

                if (fanDot.FanMode == selectedFanMode)
                    fanDotSelectionState = FanDot.FanDotSelectionState.Selected;

                // A dot is enabled when its enum value is not greater than the selected one, so a
                // choice lights that dot and every dot with a smaller value. Only the matching dot
                // is also Selected, and since no dot holds Auto, Auto selects none.
                fanDot.CreateFanDot(fanDotSelectionState,
                    (int)fanDot.FanMode <= (int)selectedFanMode ? FanDot.FanDotEnabledState.Enabled : FanDot.FanDotEnabledState.Disabled);
            }
        }

        private void OnFanModeChanged(object sender, EventArgs e)
        {
            // Flips the toggle first and then takes the mode from its new state, so turning Auto
            // off falls back to Level_One.
            FanControlDotsToggleButton.IsSelected = !FanControlDotsToggleButton.IsSelected;

            if (FanControlDotsToggleButton.IsSelected)
                FanMode = AirFanPowerLevel.Auto;
            else
                FanMode = AirFanPowerLevel.Level_One;

            UpdateFanDots(FanMode);
            FanControlHandler?.Invoke(this, new FanSpeedModeSelectedEventArgs(FanMode));
        }

        private void OnFanDotTapped(object sender, EventArgs args)
        {
            if (sender is FanDot fanDot)
            {
                // Redraws before FanMode is assigned; the assignment redraws again and clears the
                // Auto toggle, since no dot's level is Auto.
                UpdateFanDots(fanDot.FanMode);
                FanMode = fanDot.FanMode;
                FanControlHandler?.Invoke(this, new FanSpeedModeSelectedEventArgs(FanMode));
            }
        }
        /// <summary>
        /// Carries the level the user picked; FanSpeed is set once in the constructor.
        /// </summary>
        public class FanSpeedModeSelectedEventArgs : EventArgs
        {
            public readonly AirFanPowerLevel FanSpeed;

            public FanSpeedModeSelectedEventArgs(AirFanPowerLevel fanSpeed)
            {
                FanSpeed = fanSpeed;
            }
        }
    }
}
