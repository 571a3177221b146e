/*
 * Static palette of named colours, each built once from a hex string when the class is first used.
 * Six-digit values are opaque, and eight-digit values lead with an alpha byte (AARRGGBB). Several
 * fields hold the same value, so changing one does not change its twins.
 */
using Xamarin.Forms;

namespace Obroria
{
    /// <summary>
    /// The app's palette, read by C#, by XAML through {x:Static} and by the Android renderers.
    /// </summary>
    public static class ObroriaColor
    {
        /// <summary>
        /// Six digits, so F5 is red, A6 green and 23 blue, at full alpha.
        /// </summary>
        public static readonly Color AlertOrange = Color.FromHex("#F5A623");
        public static readonly Color AlexaBlue = Color.FromHex("#00CAFF");
        public static readonly Color BrightSkyBlue = Color.FromHex("#00B5FF");
        public static readonly Color BrownishGray = Color.FromHex("#6B6158");
        public static readonly Color Cobalt = Color.FromHex("#1E3A8A");
        /// <summary>
        /// The alpha byte comes first: E6 is 230 of 255, about 90 percent opacity over Cobalt's
        /// RGB.
        /// </summary>
        public static readonly Color Cobalt90Alpha = Color.FromHex("#E61E3A8A");
        public static readonly Color CoolGrey = Color.FromHex("#8E9AA6");
        public static readonly Color Cyan = Color.FromHex("#00D1E6");
        /// <summary>
        /// 66 is 102 of 255, 40 percent opacity over Cyan's RGB.
        /// </summary>
        public static readonly Color Cyan40Alpha = Color.FromHex("#6600D1E6");
        public static readonly Color DarkBlueGradientEnd = Color.FromHex("#0A1F44");
        public static readonly Color DarkBlueGradientStart = Color.FromHex("#11056F");
        public static readonly Color DarkGray = Color.FromHex("#4A4A4A");
        public static readonly Color DarkNavy = Color.FromHex("#0B1530");
        public static readonly Color DarkSeparatorBlue = Color.FromHex("#1C2B52");
        /// <summary>
        /// The map draws a selected virtual wall in this colour.
        /// </summary>
        public static readonly Color DarkSkyBlue = Color.FromHex("#2D8CD6");
        /// <summary>
        /// 1A is 26 of 255, about 10 percent over DarkSkyBlue's RGB.
        /// </summary>
        public static readonly Color DarkSkyBlue10Alpha = Color.FromHex("#1A2D8CD6");
        public static readonly Color DarkSkyBlueEndGradient = Color.FromHex("#1F6FB0");
        public static readonly Color DisabledBackgroundColor = Color.FromHex("#5A6478");
        public static readonly Color DropdownBackColor = Color.FromHex("#1A2A5A");
        public static readonly Color FanControlAutoBlue = Color.FromHex("#3FA9F5");
        public static readonly Color FanControlBlue = Color.FromHex("#2D7DD2");
        public static readonly Color Gray = Color.FromHex("#9B9B9B");
        /// <summary>
        /// Background of the month headers in the history list.
        /// </summary>
        public static readonly Color HistoryListHeaderColor = Color.FromHex("#162457");
        /// <summary>
        /// 80 is 128 of 255, about half opacity over Cyan's RGB; InactiveWhite applies the same
        /// alpha to white.
        /// </summary>
        public static readonly Color InactiveCyan = Color.FromHex("#8000D1E6");
        public static readonly Color InactiveWhite = Color.FromHex("#80FFFFFF");
        /// <summary>
        /// Three alphas over Red's RGB: 1A is about 10 percent, 4D (77) about 30 and 80 about 50.
        /// </summary>
        public static readonly Color KeepOutZoneRed10Alpha = Color.FromHex("#1AE53935");
        public static readonly Color KeepOutZoneRed30Alpha = Color.FromHex("#4DE53935");
        public static readonly Color KeepOutZoneRed50Alpha = Color.FromHex("#80E53935");
        public static readonly Color LightBlue = Color.FromHex("#8FD3FE");
        public static readonly Color LightCyan = Color.FromHex("#7FE8F2");
        public static readonly Color LightNavy = Color.FromHex("#24336B");
        /// <summary>
        /// B3 is 179 of 255, about 70 percent black.
        /// </summary>
        public static readonly Color LoadingSpinnerBackgroundColor = Color.FromHex("#B3000000");
        public static readonly Color MapDarkBlue = Color.FromHex("#0E1A3C");
        public static readonly Color MapDividerColor = Color.FromHex("#33FFFFFF");
        public static readonly Color MapGridLineBlue = Color.FromHex("#3C5A99");
        /// <summary>
        /// Same value as Cyan, ProgressBarGradientStart and RobotProgressWheelColor, each a
        /// separate field.
        /// </summary>
        public static readonly Color MapPathColor = Color.FromHex("#00D1E6");
        public static readonly Color MapTranslucentWhite = Color.FromHex("#4DFFFFFF");
        /// <summary>
        /// 99 is 153 of 255, 60 percent black.
        /// </summary>
        public static readonly Color ModalBackgroundColor = Color.FromHex("#99000000");
        public static readonly Color Navy = Color.FromHex("#14215A");
        public static readonly Color PaleGray = Color.FromHex("#F4F4F4");
        public static readonly Color PaleSkyBlue = Color.FromHex("#B8E2F8");
        /// <summary>
        /// PaleSkyBlue at alphas 1A, 33, 4D and 80, about 10, 20, 30 and 50 percent.
        /// </summary>
        public static readonly Color PaleSkyBlue10Alpha = Color.FromHex("#1AB8E2F8");
        public static readonly Color PaleSkyBlue20Alpha = Color.FromHex("#33B8E2F8");
        public static readonly Color PaleSkyBlue30Alpha = Color.FromHex("#4DB8E2F8");
        public static readonly Color PaleSkyBlue50Alpha = Color.FromHex("#80B8E2F8");
        public static readonly Color PoorRed = Color.FromHex("#D0021B");
        public static readonly Color ProductCardBlue = Color.FromHex("#1D2F6F");
        public static readonly Color ProgressBarGradientStart = Color.FromHex("#00D1E6");
        /// <summary>
        /// The map draws an unselected virtual wall in this colour, and the KeepOutZoneRed colours
        /// reuse its RGB.
        /// </summary>
        public static readonly Color Red = Color.FromHex("#E53935");
        public static readonly Color RedGradientStart = Color.FromHex("#FF5A5F");
        public static readonly Color RobotProgressWheelColor = Color.FromHex("#00D1E6");
        /// <summary>
        /// 40 is 64 of 255, about 25 percent of the wheel colour.
        /// </summary>
        public static readonly Color RobotProgressWheelPulseColor = Color.FromHex("#4000D1E6");
        public static readonly Color SectionSeparatorBackgroundColor = Color.FromHex("#1A2650");
        public static readonly Color SelectedEntryColor = Color.FromHex("#22356E");
        /// <summary>
        /// Same value as MapTranslucentWhite; TranslucentWhite and MapDividerColor share white at
        /// alpha 33, 20 percent.
        /// </summary>
        public static readonly Color SignInDividerColor = Color.FromHex("#4DFFFFFF");
        public static readonly Color TileCornerBlue = Color.FromHex("#2A3F7E");
        public static readonly Color TranslucentBlack = Color.FromHex("#80000000");
        /// <summary>
        /// DarkSkyBlue and, on the next line, LightBlue at alpha 80, about half opacity.
        /// </summary>
        public static readonly Color TranslucentDarkSkyBlue = Color.FromHex("#802D8CD6");
        public static readonly Color TranslucentLightBlue = Color.FromHex("#808FD3FE");
        public static readonly Color TranslucentWhite = Color.FromHex("#33FFFFFF");
        public static readonly Color WarnYellow = Color.FromHex("#F8E71C");
    }
}
