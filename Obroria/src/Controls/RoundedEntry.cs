/*
 * Keeps StrokeColor in step with two flags: a change to either ShowError or ShowWarning recomputes
 * it, and an error outranks a warning. The constructor merges both focus events into one event and
 * makes Completed focus the next view. ReturnButton only stores a value.
 */
using System;
using Xamarin.Forms;

namespace Obroria.Controls
{
    /// <summary>
    /// A rounded entry. ShowError and ShowWarning colour its stroke; Completed moves the focus to
    /// NextView; EntryFocusChanged reports both focus and unfocus.
    /// </summary>
    public class RoundedEntry : Entry
    {
        public static readonly BindableProperty StrokeColorProperty = BindableProperty.Create(nameof(StrokeColor), typeof(Color), typeof(RoundedEntry), Color.Transparent, BindingMode.TwoWay);
        /// <summary>
        /// StrokeColor is recomputed only from these callbacks, so a StrokeColor set directly stays
        /// until either flag changes again.
        /// </summary>
        public static readonly BindableProperty ShowErrorProperty = BindableProperty.Create(nameof(ShowError), typeof(bool), typeof(RoundedEntry), false,
            propertyChanged: (b, o, n) => ((RoundedEntry)b).UpdateStroke());
        public static readonly BindableProperty ShowWarningProperty = BindableProperty.Create(nameof(ShowWarning), typeof(bool), typeof(RoundedEntry), false,
            propertyChanged: (b, o, n) => ((RoundedEntry)b).UpdateStroke());
        public static readonly BindableProperty ReturnButtonProperty = BindableProperty.Create(nameof(ReturnButton), typeof(Controls.ReturnType), typeof(RoundedEntry), Controls.ReturnType.Done);
        public static readonly BindableProperty NextViewProperty = BindableProperty.Create(nameof(NextView), typeof(View), typeof(RoundedEntry));

        public event EventHandler<FocusEventArgs> EntryFocusChanged;

        public RoundedEntry()
        {
            // Both handlers pass the same FocusEventArgs along, so listeners tell focus from
            // unfocus by its IsFocused value.
            Focused += (s, e) => EntryFocusChanged?.Invoke(this, e);
            Unfocused += (s, e) => EntryFocusChanged?.Invoke(this, e);
            // With a null NextView, Completed does nothing here, which ends the chain at the last
            // entry.
            Completed += (s, e) => NextView?.Focus();
        }

        public Color StrokeColor
        {
            get => (Color)GetValue(StrokeColorProperty);
            set => SetValue(StrokeColorProperty, value);
        }

        public bool ShowError
        {
            get => (bool)GetValue(ShowErrorProperty);
            set => SetValue(ShowErrorProperty, value);
        }

        public bool ShowWarning
        {
            get => (bool)GetValue(ShowWarningProperty);
            set => SetValue(ShowWarningProperty, value);
        }

        public Controls.ReturnType ReturnButton
        {
            get => (Controls.ReturnType)GetValue(ReturnButtonProperty);
            set => SetValue(ReturnButtonProperty, value);
        }

        public View NextView
        {
            get => (View)GetValue(NextViewProperty);
            set => SetValue(NextViewProperty, value);
        }

        /// <summary>
        /// Both flags true gives red, and only ShowWarning true gives orange. Both false gives
        /// Transparent, which hides the stroke.
        /// </summary>
        void UpdateStroke() => StrokeColor = ShowError ? ObroriaColor.Red : ShowWarning ? ObroriaColor.AlertOrange : Color.Transparent;
    }
}
