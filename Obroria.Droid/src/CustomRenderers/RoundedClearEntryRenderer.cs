/*
 * Renders RoundedClearEntry as a padded text field with a rounded background, a clear icon at its
 * end and a Done key on the keyboard. Focus changes write a stroke color to the element: cyan when
 * focused, transparent otherwise. The resulting StrokeColor change makes the renderer rebuild the
 * background, whose fill also follows that color. The editor action hides the keyboard and, for
 * Done or an unspecified action, raises the element's Completed event. OnDrawableTouchListener
 * clears the text when a touch ends over the end icon.
 */
using Android.App;
using Android.Content;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Obroria.Controls;
using System;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Color = Xamarin.Forms.Color;
[assembly: Xamarin.Forms.ExportRenderer(typeof(Obroria.Controls.RoundedClearEntry), typeof(Obroria.Droid.CustomRenderers.RoundedClearEntryRenderer))]

namespace Obroria.Droid.CustomRenderers
{
    public class RoundedClearEntryRenderer : EntryRenderer
    {
        public RoundedClearEntryRenderer(Context context)
            : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Entry> e)
        {
            base.OnElementChanged(e);

            // All of this setup, including every event subscription, runs on each attach where
            // both the native view and the element exist.
            if (Control != null && Element != null)
            {
                var roundedClearEntry = (RoundedClearEntry)Element;
                SetControlBackground();
                SetClearButton();
                Control.SetHintTextColor(ObroriaColor.InactiveWhite.ToAndroid());
                Control.SetPadding(50, 25, 50, 25);
                Control.ImeOptions = ImeAction.Done;
                Control.SetImeActionLabel("Done", ImeAction.Done);
                // Two EditorAction handlers are attached: this one hides the keyboard for any
                // action, and the one below raises Completed only for Done or ImeNull.
                Control.EditorAction += (sender, eventArgs) =>
                {
                    HideKeyboard();
                };
                Control.FocusChange += (sender, focusChangeEventArgs) =>
                {
                    // Writing StrokeColor raises a property change that reaches
                    // OnElementPropertyChanged and rebuilds the background.
                    if (focusChangeEventArgs.HasFocus)
                    {
                        roundedClearEntry.StrokeColor = ObroriaColor.Cyan;
                    }
                    else
                    {
                        roundedClearEntry.StrokeColor = Color.Transparent;
                    }
                };

                Control.EditorAction += (sender, args) =>
                {
                    if (args.ActionId == ImeAction.Done || args.ActionId == ImeAction.ImeNull)
                    {
                        Element.SendCompleted();
                    }
                };
            }
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            if (e.PropertyName == RoundedClearEntry.StrokeColorProperty.PropertyName)
            {
                SetControlBackground();
            }
        }

        /// <summary>
        /// Android keeps a single touch listener per view, so this one takes over touch handling on
        /// the field.
        /// </summary>
        void SetClearButton()
        {
            var editText = Control as FormsEditText;
            editText.SetCompoundDrawablesRelativeWithIntrinsicBounds(0, 0, Resource.Drawable.ic_cancel_circle, 0);
            editText.SetOnTouchListener(new OnDrawableTouchListener());
        }

        /// <summary>
        /// Rebuilt on each call with 5 px corners and a 4 px stroke in StrokeColor. The fill is
        /// SelectedEntryColor while the stroke is cyan and DropdownBackColor otherwise.
        /// </summary>
        void SetControlBackground()
        {
            var roundedClearEntry = (RoundedClearEntry)Element;

            var gradientDrawable = new GradientDrawable();
            gradientDrawable.SetCornerRadius(5);
            gradientDrawable.SetStroke(4, roundedClearEntry.StrokeColor.ToAndroid());
            gradientDrawable.SetColor((int)(roundedClearEntry.StrokeColor == ObroriaColor.Cyan ? ObroriaColor.SelectedEntryColor.ToAndroid() : ObroriaColor.DropdownBackColor.ToAndroid()));
            Control.Background = (Drawable)gradientDrawable;
        }

        public void HideKeyboard()
        {
            // Hides the soft keyboard for whichever view holds focus in the activity, then clears
            // that focus; does nothing when Context is not an Activity.
            InputMethodManager inputMethodManager = (InputMethodManager)Context.GetSystemService(Context.InputMethodService);
            if (inputMethodManager != null && Context is Activity)
            {
                var activity = Context as Activity;
                // With no focused view the token is null.
                var token = activity.CurrentFocus?.WindowToken;
                inputMethodManager.HideSoftInputFromWindow(token, HideSoftInputFlags.None);

                activity.Window.DecorView.ClearFocus();
            }
        }
    }

    /// <summary>
    /// Clears the text when a finger is lifted inside the end icon, and then returns true so the
    /// touch is consumed; otherwise it returns false and normal editing continues.
    /// </summary>
    public class OnDrawableTouchListener : Java.Lang.Object, Android.Views.View.IOnTouchListener
    {
        public bool OnTouch(Android.Views.View v, MotionEvent e)
        {
            if (v is EditText && e.Action == MotionEventActions.Up)
            {
                var edit = (EditText) v;
                // GetX() and Width are both relative to the field itself, so the hit test works
                // wherever the field sits on screen. Index 2 is
                // the end drawable set in SetClearButton.
                if (e.GetX() >= (edit.Width - edit.PaddingRight
                               - edit.GetCompoundDrawables()[2].Bounds.Width()))
                {
                    // Example: width 600, right padding 50 and an icon 48 wide clear the text for
                    // any lift at x of 502 or more.
                    edit.Text = "";
                    return true;
                }
            }
            return false;
        }
    }
}
