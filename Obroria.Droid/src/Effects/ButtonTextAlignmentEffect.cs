/*
 * Maps the shared effect's horizontal and vertical text alignment onto the native button's
 * gravity. Typed properties cast the base element and control, and Effect finds the first matching
 * routing effect on the element. On attach, the two alignments are converted by the extension
 * methods below and combined into one gravity value.
 */
using System.Linq;
using Android.Views;
using Android.Widget;
using Obroria.Ui.Effects;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
[assembly: Xamarin.Forms.ExportEffect(typeof(Obroria.Droid.Effects.ButtonTextAlignmentEffect), "ButtonTextAlignmentEffect")]

namespace Obroria.Droid.Effects
{
    public class ButtonTextAlignmentEffect : PlatformEffect
    {
        protected Xamarin.Forms.Button Element { get { return (Xamarin.Forms.Button)base.Element; } }

        protected Android.Widget.Button Control { get { return (Android.Widget.Button)base.Control; } }

        protected Obroria.Ui.Effects.ButtonTextAlignmentEffect Effect => (Obroria.Ui.Effects.ButtonTextAlignmentEffect)Element.Effects.FirstOrDefault(e => e is Obroria.Ui.Effects.ButtonTextAlignmentEffect);

        /// <summary>
        /// Gravity is set once here, and later changes to the effect's alignment values are not
        /// tracked.
        /// </summary>
        protected override void OnAttached()
        {
            UpdateTextGravity();
        }

        protected override void OnDetached()
        {

        }

        protected void UpdateTextGravity()
        {
            // For example, a Center horizontal and End vertical alignment give CenterHorizontal |
            // Bottom.
            Control.Gravity = Effect.HorizontalTextAlignment.ToHorizontalGravityFlags() | Effect.VerticalTextAlignment.ToVerticalGravityFlags();
        }
    }

    internal static class AlignmentExtensions
    {
        /// <summary>
        /// Center and End map directly, and Start or any other value falls back to Start; Start and
        /// End follow the layout direction rather than fixed left and right.
        /// </summary>
        internal static GravityFlags ToHorizontalGravityFlags(this Xamarin.Forms.TextAlignment alignment)
        {
            switch (alignment)
            {
                case Xamarin.Forms.TextAlignment.Center:
                    return GravityFlags.CenterHorizontal;
                case Xamarin.Forms.TextAlignment.End:
                    return GravityFlags.End;
                default:
                    return GravityFlags.Start;
            }
        }

        /// <summary>
        /// In the vertical sense, Start means top and End means bottom, and everything else is
        /// centred.
        /// </summary>
        internal static GravityFlags ToVerticalGravityFlags(this Xamarin.Forms.TextAlignment alignment)
        {
            switch (alignment)
            {
                case Xamarin.Forms.TextAlignment.Start:
                    return GravityFlags.Top;
                case Xamarin.Forms.TextAlignment.End:
                    return GravityFlags.Bottom;
                default:
                    return GravityFlags.CenterVertical;
            }
        }
    }
}
