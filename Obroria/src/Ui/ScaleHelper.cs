using System;
using Xamarin.Essentials;

namespace Obroria
{
    /// <summary>
    /// Scales a size given for a 1920-pixel-high screen to the height of this one.
    /// </summary>
    public static class ScaleHelper
    {
        private const double DesignHeight = 1920;

        public static int ScaleForHeight(double value) => (int)Math.Round(value * DeviceDisplay.MainDisplayInfo.Height / DesignHeight);
    }
}
