/*
 * A change to either ShowButton or FinalPosition starts Move, which slides the button vertically
 * over 250 ms. Showing makes it visible first and eases down to FinalPosition. Hiding eases back
 * to offset 0 and only then sets visibility from ShowButton, so a show requested during the hide
 * leaves the button visible.
 */
using Xamarin.Forms;

namespace Obroria.Controls
{
    /// <summary>
    /// The stop button under the status circle: ShowButton slides it down to FinalPosition and
    /// back up out of sight. The shadow copy (IsShadowButton) moves the same way but stays invisible.
    /// </summary>
    public class StopButton : AdaptiveButton
    {
        public static readonly BindableProperty ShowButtonProperty = BindableProperty.Create(nameof(ShowButton), typeof(bool), typeof(StopButton), false,
            propertyChanged: (b, o, n) => ((StopButton)b).Move());
        public static readonly BindableProperty FinalPositionProperty = BindableProperty.Create(nameof(FinalPosition), typeof(double), typeof(StopButton), 0d,
            propertyChanged: (b, o, n) => ((StopButton)b).Move());
        /// <summary>
        /// The shadow copy is made fully transparent rather than hidden, so it keeps its place in
        /// layout and still animates.
        /// </summary>
        public static readonly BindableProperty IsShadowButtonProperty = BindableProperty.Create(nameof(IsShadowButton), typeof(bool), typeof(StopButton), false,
            propertyChanged: (b, o, n) => ((StopButton)b).Opacity = (bool)n ? 0 : 1);
        public static readonly BindableProperty HasShadowButtonProperty = BindableProperty.Create(nameof(HasShadowButton), typeof(bool), typeof(StopButton), false);

        public StopButton()
        {
            // Starts hidden, so the button first appears when ShowButton turns true.
            IsVisible = false;
        }

        public bool ShowButton
        {
            get => (bool)GetValue(ShowButtonProperty);
            set => SetValue(ShowButtonProperty, value);
        }

        public double FinalPosition
        {
            get => (double)GetValue(FinalPositionProperty);
            set => SetValue(FinalPositionProperty, value);
        }

        public bool IsShadowButton
        {
            get => (bool)GetValue(IsShadowButtonProperty);
            set => SetValue(IsShadowButtonProperty, value);
        }

        public bool HasShadowButton
        {
            get => (bool)GetValue(HasShadowButtonProperty);
            set => SetValue(HasShadowButtonProperty, value);
        }

        /// <summary>
        /// async void because property-changed callbacks cannot await it. A FinalPosition change
        /// while the button is shown slides it to the new position.
        /// </summary>
        async void Move()
        {
            if (ShowButton)
            {
                IsVisible = true;
                await this.TranslateTo(0, FinalPosition, 250, Easing.CubicOut);
            }
            else
            {
                await this.TranslateTo(0, 0, 250, Easing.CubicIn);
                IsVisible = ShowButton;
            }
        }
    }
}
