/*
 * Forwards Android long-clicks to the Command of the shared LongPressedEffect. On attach it
 * subscribes to the native control, or to the container when there is no control, and the
 * _attached flag prevents a second subscription. Detach unsubscribes from the view chosen by the
 * same test.
 */
using System.Linq;
using Android.Views;
using Obroria.Droid.Effects;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using PlatformView = Android.Views.View;

[assembly: ResolutionGroupName("Obroria")]
[assembly: ExportEffect(typeof(LongPressedEffect), nameof(LongPressedEffect))]

namespace Obroria.Droid.Effects
{
    public class LongPressedEffect : PlatformEffect
    {
        /// <summary>
        /// Guards against double subscription when attach or detach is called twice.
        /// </summary>
        bool _attached;

        public static void Initialize()
        {
        }        

        public LongPressedEffect()
        {
        }
        
        public Obroria.Effects.LongPressedEffect Effect => Element.Effects.FirstOrDefault(e => e is Obroria.Effects.LongPressedEffect) as Obroria.Effects.LongPressedEffect;

        protected override void OnAttached()
        {
            if (_attached)
                return;

            if (Control != null)
            {
                // A view must be long-clickable to raise LongClick.
                Control.LongClickable = true;
                Control.LongClick += Control_LongClick;
            }
            else
            {
                Container.LongClickable = true;
                Container.LongClick += Control_LongClick;
            }

            _attached = true;
        }

        private void Control_LongClick(object sender, PlatformView.LongClickEventArgs e)
        {
            // The effect is looked up on each press, so the command that runs is the one currently
            // set.
            var command = Effect.Command;
            // Runs the command with a null parameter, and only when CanExecute(null) allows it.
            if (command != null && command.CanExecute(null))
                command?.Execute(null);
        }

        protected override void OnDetached()
        {
            if (!_attached)
                return;

            if (Control != null)
            {
                Control.LongClickable = true;
                Control.LongClick -= Control_LongClick;
            }
            else
            {
                Container.LongClickable = true;
                Container.LongClick -= Control_LongClick;
            }

            _attached = false;
        }
    }
}
