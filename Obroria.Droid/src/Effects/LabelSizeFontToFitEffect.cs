/*
 * Turns on uniform text autosizing for any native TextView, including subclasses, so text shrinks
 * to fit. It does nothing for other controls and is not reverted on detach.
 */
using Android.Runtime;
using Android.Widget;
using AndroidX.Core.Widget;
using Xamarin.Forms.Platform.Android;
[assembly: Xamarin.Forms.ExportEffect(typeof(Obroria.Droid.Effects.LabelSizeFontToFitEffect), "LabelSizeFontToFitEffect")]

namespace Obroria.Droid.Effects
{
    [Preserve(AllMembers = true)]
    public class LabelSizeFontToFitEffect : PlatformEffect
    {
        protected override void OnAttached()
        {
            if (!(Control is TextView textView))
                return;

            TextViewCompat.SetAutoSizeTextTypeWithDefaults(textView, TextViewCompat.AutoSizeTextTypeUniform);
        }

        protected override void OnDetached()
        {

        }
    }
}
