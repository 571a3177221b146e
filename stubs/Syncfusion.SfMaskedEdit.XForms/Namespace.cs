// Stand-in for Syncfusion.SfMaskedEdit.XForms: SfMaskedEdit as a Forms Entry whose Value is the text entered, with the
// Mask, Watermark and HasError settings the account page binds (kept as settings; the mask is not enforced).
using Xamarin.Forms;

namespace Syncfusion.XForms.MaskedEdit
{
    public class SfMaskedEdit : Entry
    {
        public static readonly BindableProperty ValueProperty = BindableProperty.Create(nameof(Value), typeof(object), typeof(SfMaskedEdit), null, BindingMode.TwoWay,
            propertyChanged: (b, o, n) => ((SfMaskedEdit)b).Text = n?.ToString());
        public static readonly BindableProperty MaskProperty = BindableProperty.Create(nameof(Mask), typeof(string), typeof(SfMaskedEdit));
        public static readonly BindableProperty HasErrorProperty = BindableProperty.Create(nameof(HasError), typeof(bool), typeof(SfMaskedEdit), false, BindingMode.TwoWay);
        public static readonly BindableProperty WatermarkProperty = BindableProperty.Create(nameof(Watermark), typeof(string), typeof(SfMaskedEdit),
            propertyChanged: (b, o, n) => ((SfMaskedEdit)b).Placeholder = (string)n);

        public SfMaskedEdit()
        {
            TextChanged += (s, e) => Value = e.NewTextValue;
        }

        public object Value { get => GetValue(ValueProperty); set => SetValue(ValueProperty, value); }
        public string Mask { get => (string)GetValue(MaskProperty); set => SetValue(MaskProperty, value); }
        public bool HasError { get => (bool)GetValue(HasErrorProperty); set => SetValue(HasErrorProperty, value); }
        public string Watermark { get => (string)GetValue(WatermarkProperty); set => SetValue(WatermarkProperty, value); }
    }
}
