/*
 * Adds two bindable button-label strings to DatePicker. Nothing in this class applies them, so
 * they act only where a renderer reads them.
 */
using Xamarin.Forms;

namespace Obroria.Controls
{
    /// <summary>
    /// A date picker whose dialog buttons carry OkButtonText and CancelButtonText when set.
    /// </summary>
    public class ObroriaDatePicker : DatePicker
    {
        /// <summary>
        /// Neither has a default value, so both are null until bound or assigned.
        /// </summary>
        public static readonly BindableProperty OkButtonTextProperty = BindableProperty.Create(nameof(OkButtonText), typeof(string), typeof(ObroriaDatePicker));
        public static readonly BindableProperty CancelButtonTextProperty = BindableProperty.Create(nameof(CancelButtonText), typeof(string), typeof(ObroriaDatePicker));

        public string OkButtonText
        {
            get => (string)GetValue(OkButtonTextProperty);
            set => SetValue(OkButtonTextProperty, value);
        }

        public string CancelButtonText
        {
            get => (string)GetValue(CancelButtonTextProperty);
            set => SetValue(CancelButtonTextProperty, value);
        }
    }
}
