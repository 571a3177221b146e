/*
 * Renders ObroriaDatePicker as a borderless, padded native field whose text locale follows the
 * app's .NET UI culture. It also replaces the date dialog, so the OK and Cancel buttons can show
 * the element's OkButtonText and CancelButtonText. The dialog writes the picked date back to the
 * element and clears its focused state. A show listener applies the button texts, since an
 * AlertDialog's buttons can only be fetched once it is shown.
 */
using Android.App;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Views;
using AndroidX.Core.View;
using Obroria.Controls;
using System;
using Xamarin.Forms.Platform.Android;
using AAlert = Android.App.AlertDialog;
using ADatePicker = Android.Widget.DatePicker;
[assembly: Xamarin.Forms.ExportRenderer(typeof(Obroria.Controls.ObroriaDatePicker), typeof(Obroria.Droid.CustomRenderers.ObroriaDatePickerRenderer))]

namespace Obroria.Droid.CustomRenderers
{
    public class ObroriaDatePickerRenderer : DatePickerRenderer
    {
        /// <summary>
        /// Holds the element passed in when the dialog is created; an empty text keeps the default
        /// button label.
        /// </summary>
        class DialogInterfaceOnShowListener : Java.Lang.Object, IDialogInterfaceOnShowListener
        {
            ObroriaDatePicker datePicker;
            public DialogInterfaceOnShowListener(ObroriaDatePicker datePicker)
            {
                this.datePicker = datePicker;
            }
            public void OnShow(IDialogInterface dialog)
            {
                if (!string.IsNullOrEmpty(datePicker.OkButtonText))
                    (((AAlert)dialog).GetButton((int)DialogButtonType.Positive)).Text = datePicker.OkButtonText;

                if (!string.IsNullOrEmpty(datePicker.CancelButtonText))
                    (((AAlert)dialog).GetButton((int)DialogButtonType.Negative)).Text = datePicker.CancelButtonText;
            }
        }

        public ObroriaDatePickerRenderer(Context context)
            : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.DatePicker> e)
        {
            base.OnElementChanged(e);

            if (e.OldElement != null || Control == null)
                return;

            // DefaultThreadCurrentUICulture is null unless it has been set, so the thread's UI
            // culture is the fallback; a culture name such as "de-DE" maps to a Java locale by
            // language tag.
            var uiCulture = System.Globalization.CultureInfo.DefaultThreadCurrentUICulture ?? System.Globalization.CultureInfo.CurrentUICulture;
            Java.Util.Locale culture = Java.Util.Locale.ForLanguageTag(uiCulture.Name);
            Control.TextLocale = culture;
            Context.Resources.Configuration.Locale = culture;
            // Sets the process-wide Java default locale as well as the configuration locale, so
            // other Java formatting in the app follows this culture too.
            Java.Util.Locale.Default = culture;
            Control.Background = null;
            // Copies the existing layout params and zeroes their margins, then uses them for both
            // the renderer and the native field.
            ViewGroup.MarginLayoutParams p = new ViewGroup.MarginLayoutParams(Control.LayoutParameters);
            p.SetMargins(0, 0, 0, 0);
            this.LayoutParameters = p;

            Control.LayoutParameters = p;

            // Padding is in raw pixels: 50 left and right, 25 top and bottom.
            Control.SetPadding(50, 25, 50, 25);
        }

        protected override Android.App.DatePickerDialog CreateDatePickerDialog(int year, int month, int day)
        {
            Xamarin.Forms.DatePicker view = Element;

            var dialog = new DatePickerDialog(Context, (o, e) =>
            {
                // The picked date goes straight into the element, and IsFocused is reset through
                // the renderer path so the element sees the picker as closed.
                view.Date = e.Date;
                ((Xamarin.Forms.IElementController)view).SetValueFromRenderer(Xamarin.Forms.VisualElement.IsFocusedPropertyKey, false);
            }, year, month, day);

            // Hard cast; Element must be an ObroriaDatePicker.
            dialog.SetOnShowListener(new DialogInterfaceOnShowListener((ObroriaDatePicker)Element));

            return dialog;
        }
    }
}
