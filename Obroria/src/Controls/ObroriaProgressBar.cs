/*
 * Extends ProgressBar with bindable properties for a height multiplier, gradient colors and corner
 * radii, and with an AnimatedProgress value that drives Progress through a tween. When
 * AnimatedProgress changes, the bar cancels any running animation and, unless UseCustomAnimation
 * is set, animates to the new value at once. If UseCustomAnimation is set, the caller must start
 * the animation with AnimateProgressAsync.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Obroria.Controls
{
    public class ObroriaProgressBar : ProgressBar
    {
		public static readonly BindableProperty HeightMultiplierProperty =
         BindableProperty.CreateAttached("HeightMultiplier", typeof(double), typeof(ObroriaProgressBar), 1.0);

		/// <summary>
		/// Only this property has a change callback; setting Progress directly bypasses the
		/// animation logic.
		/// </summary>
		public static BindableProperty AnimatedProgressProperty =
			BindableProperty.CreateAttached("AnimatedProgress", typeof(double), typeof(ObroriaProgressBar), 0.0,
                                            propertyChanged: (b, o, n) => ProgressBarProgressChanged((ObroriaProgressBar)b, (double)n));

        public static readonly BindableProperty UseCustomAnimationProperty =
            BindableProperty.CreateAttached("UseCustomAnimation", typeof(bool), typeof(ObroriaProgressBar), false);

		/// <summary>
		/// The default is null, not an empty list, so code that reads GradientArray must handle
		/// null.
		/// </summary>
		public static readonly BindableProperty GradientArrayProperty =
			BindableProperty.Create("GradientArray", typeof(List<Color>), typeof(ObroriaProgressBar), null);

		public static readonly BindableProperty LeftCornerRadiusProperty =
			BindableProperty.Create("LeftCornerRadius", typeof(double), typeof(ObroriaProgressBar), 0d);

		public static readonly BindableProperty RightCornerRadiusProperty =
			BindableProperty.Create("RightCornerRadius", typeof(double), typeof(ObroriaProgressBar), 0d);

		public double HeightMultiplier {
			get => (double)GetValue(HeightMultiplierProperty);
			set => SetValue(HeightMultiplierProperty, value);
		}

        public double AnimatedProgress {
			get => (double)GetValue(AnimatedProgressProperty);
			set => SetValue(AnimatedProgressProperty, value);
        }

        public bool UseCustomAnimation
        {
            get => (bool)GetValue(UseCustomAnimationProperty);
            set => SetValue(UseCustomAnimationProperty, value);
        }

        public List<Color> GradientArray
        {
            get => (List<Color>)GetValue(GradientArrayProperty);
            set => SetValue(GradientArrayProperty, value);
        }

        public double LeftCornerRadius
        {
            get => (double)GetValue(LeftCornerRadiusProperty);
            set => SetValue(LeftCornerRadiusProperty, value);
        }

        public double RightCornerRadius
        {
            get => (double)GetValue(RightCornerRadiusProperty);
            set => SetValue(RightCornerRadiusProperty, value);
        }

        /// <summary>
        /// Cancelling first stops an older tween from fighting the new one. For example, if the
        /// value jumps from 0.2 to 0.8 while a tween toward 0.5 is running, that tween stops and a
        /// new 1000 ms SinOut tween moves Progress from its current value to 0.8. The task from
        /// ProgressTo is not awaited, so the callback returns at once.
        /// </summary>
        static void ProgressBarProgressChanged(ObroriaProgressBar progressBar, double progress)
        {
            progressBar.CancelAnimations();

            // With the custom flag set, the cancel above still runs, but no tween starts here.
            if (!progressBar.UseCustomAnimation)
            {
                progressBar.ProgressTo((double)progress, 1000, Easing.SinOut);
            }
        }

        /// <summary>
        /// Animates to the current AnimatedProgress with the same 1000 ms SinOut timing. The caller
        /// can await it to know when the bar has arrived, which fits the UseCustomAnimation path.
        /// </summary>
        public async Task AnimateProgressAsync()
        {
            await ProgressTo(AnimatedProgress, 1000, Easing.SinOut);
        }
    }
}
