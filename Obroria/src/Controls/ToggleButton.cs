/*
 * Gives a Button a selected state whose look is recomputed by UpdateState each time IsSelected or
 * any of the four color properties changes. Because every change recomputes from all current
 * values, XAML may set these properties in any order. Only changes trigger the update, so a button
 * left at its defaults keeps the Button's own colors. Extras takes no part in the appearance.
 */
using Xamarin.Forms;

namespace Obroria.Controls
{
    /// <summary>
    /// A button with a selected state: IsSelected switches it between the selected and unselected
    /// background and between ToggledTextColor and FontTextColor. Extras carries the caller's tag.
    /// </summary>
    public class ToggleButton : Button
    {
        /// <summary>
        /// A change here swaps which background and text color pair UpdateState applies.
        /// </summary>
        public static readonly BindableProperty IsSelectedProperty = BindableProperty.Create(nameof(IsSelected), typeof(bool), typeof(ToggleButton), false,
            propertyChanged: (b, o, n) => ((ToggleButton)b).UpdateState());
        public static readonly BindableProperty SelectedBackgroundColorProperty = BindableProperty.Create(nameof(SelectedBackgroundColor), typeof(Color), typeof(ToggleButton), Color.Default,
            propertyChanged: (b, o, n) => ((ToggleButton)b).UpdateState());
        public static readonly BindableProperty UnselectedBackgroundColorProperty = BindableProperty.Create(nameof(UnselectedBackgroundColor), typeof(Color), typeof(ToggleButton), Color.Default,
            propertyChanged: (b, o, n) => ((ToggleButton)b).UpdateState());
        public static readonly BindableProperty ToggledTextColorProperty = BindableProperty.Create(nameof(ToggledTextColor), typeof(Color), typeof(ToggleButton), Color.Default,
            propertyChanged: (b, o, n) => ((ToggleButton)b).UpdateState());
        public static readonly BindableProperty FontTextColorProperty = BindableProperty.Create(nameof(FontTextColor), typeof(Color), typeof(ToggleButton), Color.Default,
            propertyChanged: (b, o, n) => ((ToggleButton)b).UpdateState());
        /// <summary>
        /// Has no change callback, so setting it never alters the button's look.
        /// </summary>
        public static readonly BindableProperty ExtrasProperty = BindableProperty.Create(nameof(Extras), typeof(string), typeof(ToggleButton));

        public bool IsSelected
        {
            get => (bool)GetValue(IsSelectedProperty);
            set => SetValue(IsSelectedProperty, value);
        }

        public Color SelectedBackgroundColor
        {
            get => (Color)GetValue(SelectedBackgroundColorProperty);
            set => SetValue(SelectedBackgroundColorProperty, value);
        }

        public Color UnselectedBackgroundColor
        {
            get => (Color)GetValue(UnselectedBackgroundColorProperty);
            set => SetValue(UnselectedBackgroundColorProperty, value);
        }

        public Color ToggledTextColor
        {
            get => (Color)GetValue(ToggledTextColorProperty);
            set => SetValue(ToggledTextColorProperty, value);
        }

        public Color FontTextColor
        {
            get => (Color)GetValue(FontTextColorProperty);
            set => SetValue(FontTextColorProperty, value);
        }

        public string Extras
        {
            get => (string)GetValue(ExtrasProperty);
            set => SetValue(ExtrasProperty, value);
        }

        /// <summary>
        /// Picks the background and text color for the current IsSelected value and writes each one
        /// to the Button only when it is not Color.Default. For example, with IsSelected true,
        /// SelectedBackgroundColor red and ToggledTextColor Default, BackgroundColor becomes red
        /// and TextColor keeps whatever it held.
        /// </summary>
        void UpdateState()
        {
            var background = IsSelected ? SelectedBackgroundColor : UnselectedBackgroundColor;
            // Color.Default means "not given", so the Button's current BackgroundColor is left as
            // it was rather than reset.
            if (background != Color.Default)
                BackgroundColor = background;
            var text = IsSelected ? ToggledTextColor : FontTextColor;
            if (text != Color.Default)
                TextColor = text;
        }
    }
}
