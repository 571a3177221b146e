/*
 * Turns on uniform text autosizing for a native AppCompat button, so its text shrinks to fit.
 * Other control types are left unchanged, and detaching does not undo it.
 */
using Android.Runtime;
using AndroidX.AppCompat.Widget;
using AndroidX.Core.Widget;
using Xamarin.Forms.Platform.Android;
[assembly: Xamarin.Forms.ExportEffect(typeof(Obroria.Droid.Effects.ButtonSizeFontToFitEffect), "ButtonSizeFontToFitEffect")]

namespace Obroria.Droid.Effects
{
    [Preserve(AllMembers = true)]
    public class ButtonSizeFontToFitEffect : PlatformEffect
    {
        protected override void OnAttached()
        {
            if (!(Control is AppCompatButton appCompatButton))
                return;

            TextViewCompat.SetAutoSizeTextTypeWithDefaults(appCompatButton, TextViewCompat.AutoSizeTextTypeUniform);
        }

        protected override void OnDetached()
        {

        }
    }
}
