/*
 * Attached BlurAmount property that adds or removes a ViewBlurEffect on a view as its value
 * changes; the get and set accessors let code or XAML set it on any bindable object.
 */
using System.Linq;
using Xamarin.Forms;

namespace Obroria.Effects
{
    // apply with xml->
    // xmlns:effects ="clr-namespace:Obroria.Effects"
    // <tr:MyItemView
    //     effects:ViewBlur.BlurAmount="3" />
    public static class ViewBlur
    {
        public static readonly BindableProperty BlurAmountProperty =
            BindableProperty.CreateAttached("BlurAmount", typeof(double), typeof(ViewBlur), default(double),
                propertyChanged: OnBlurAmountChanged);

        /// <summary>
        /// Runs only for View targets. With no blur effect present, any amount above zero adds one;
        /// an amount of exactly zero removes it. Other changes, such as 3 to 5 or a negative value,
        /// leave the effect list as it is.
        /// </summary>
        static void OnBlurAmountChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is View view)
            {
                double amount = (double) newValue;
                var existingEffect = view.Effects.FirstOrDefault(e => e is ViewBlurEffect);

                if (amount > 0 && existingEffect == null)
                {
                    view.Effects.Add(new ViewBlurEffect());
                }
                else if (amount == 0 && existingEffect != null)
                {
                    view.Effects.Remove(existingEffect);
                }
            }
        }

        public static double GetBlurAmount(BindableObject view)
        {
            return (double) view.GetValue(BlurAmountProperty);
        }

        public static void SetBlurAmount(BindableObject view, double amount)
        {
            view.SetValue(BlurAmountProperty, amount);
        }
    }
}
