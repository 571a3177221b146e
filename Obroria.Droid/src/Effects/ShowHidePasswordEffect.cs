/*
 * Adds an eye icon at the end of a text entry and switches the entry between masked and plain text
 * when the icon is tapped. ConfigureControl places the tinted hidden-state icon and installs a
 * touch listener that carries the tint colour. The colour comes from the shared effect once, at
 * attach. On a finger lift over the icon, the listener flips the transformation method, swaps the
 * icon and moves the caret to the end.
 */
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Text.Method;
using Android.Views;
using Android.Widget;
using Obroria.Ui;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using AGraphics = Android.Graphics;
[assembly: Xamarin.Forms.ExportEffect(typeof(Obroria.Droid.Effects.ShowHidePasswordEffect), "ShowHidePasswordEffect")]

namespace Obroria.Droid.Effects
{
    public class ShowHidePasswordEffect : PlatformEffect
    {
        protected override void OnAttached()
        {
            ConfigureControl();
        }

        protected override void OnDetached()
        {
        }

        private void ConfigureControl()
        {
            var editText = (EditText)Control;

            var icon = editText.Context.Resources.GetDrawable(Resource.Drawable.eyeIconHidden, null);

            icon.SetTint((int)GetTintColor());

            editText.SetCompoundDrawablesRelativeWithIntrinsicBounds(null, null, icon, null);

            // The tint colour is captured once here, so later changes to it do not reach the
            // listener.
            editText.SetOnTouchListener(new OnDrawableTouchListener(GetTintColor()));
        }

        private AGraphics.Color GetTintColor()
        {
            var effect = (Obroria.Ui.ShowHidePasswordEffect)Element.Effects.FirstOrDefault(x => x is Obroria.Ui.ShowHidePasswordEffect);

            return effect.TintColor.ToAndroid();
        }
    }

    public class OnDrawableTouchListener : Java.Lang.Object, Android.Views.View.IOnTouchListener
    {
        private AGraphics.Color TintColor;
        public OnDrawableTouchListener(AGraphics.Color TintColor)
        {
            this.TintColor = TintColor;
        }

        public bool OnTouch(Android.Views.View v, MotionEvent e)
        {
            // Only finger lifts on an EditText are handled; everything else returns false so
            // normal touch handling continues.
            if (v is EditText && e.Action == MotionEventActions.Up)
            {
                var editText = (EditText)v;
                // Compares the view-relative X against the view's width minus padding and
                // icon width, so a hit counts only from the icon's left edge outward.
                if (e.GetX() >= (editText.Width - editText.PaddingRight - editText.GetCompoundDrawables()[2].Bounds.Width()))
                {
                    // A null transformation means the text is shown plainly, so this tap masks it
                    // and shows the hidden icon, while the else branch unmasks it.
                    if (editText.TransformationMethod == null)
                    {
                        editText.TransformationMethod = PasswordTransformationMethod.Instance;

                        var icon = editText.Context.Resources.GetDrawable(Resource.Drawable.eyeIconHidden, null);

                        icon.SetTint((int)TintColor);

                        editText.SetCompoundDrawablesRelativeWithIntrinsicBounds(null, null, icon, null);
                    }
                    else
                    {
                        editText.TransformationMethod = null;

                        var icon = editText.Context.Resources.GetDrawable(Resource.Drawable.eyeIconVisible, null);

                        icon.SetTint((int)TintColor);

                        editText.SetCompoundDrawablesRelativeWithIntrinsicBounds(null, null, icon, null);
                    }

                    // Keeps the caret at the end of the text after the swap.
                    editText.SetSelection(editText.Text.Length);

                    // Consuming the tap keeps it from also reaching the field's own touch
                    // handling.
                    return true;
                }
            }

            return false;
        }
    }
}
