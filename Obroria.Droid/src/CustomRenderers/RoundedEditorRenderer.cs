/*
 * Gives the RoundedEditor control a rounded Android background whose border and fill follow its
 * StrokeColor. OnElementChanged styles the native control and hooks focus so focus turns the
 * stroke cyan and blur makes it transparent. Stroke changes that reach OnElementPropertyChanged
 * rebuild the background through SetControlBackground.
 */
using System.ComponentModel;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Widget;
using Obroria;
using Obroria.Controls;
using Obroria.Droid.CustomRenderers;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(Obroria.Controls.RoundedEditor), typeof(RoundedEditorRenderer))]

namespace Obroria.Droid.CustomRenderers
{
    /// <summary>
    /// Round Editor Renderer
    /// </summary>
    public class RoundedEditorRenderer : EditorRenderer
    {
        /// <summary>
        /// Rounded Editor Renderer Constructor
        /// </summary>
        /// <param name="context">context</param>
        public RoundedEditorRenderer(Context context) : base(context) { }

        /// <summary>
        /// On Element Changed
        /// </summary>
        /// <param name="e">e</param>
        protected override void OnElementChanged(ElementChangedEventArgs<Editor> e)
        {
            base.OnElementChanged(e);
            if (Control != null && Element != null)
            {
                // The background is built before the cast below, and SetControlBackground does its
                // own cast, so an element that is not a RoundedEditor throws there.
                SetControlBackground();
                var roundedEditor = (RoundedEditor)Element;

                // Only a placeholder color left at Color.Default is replaced, so a color set on
                // the control is kept.
                if (roundedEditor.PlaceholderColor == Color.Default)
                {
                    Control.SetHintTextColor(ObroriaColor.InactiveWhite.ToAndroid());
                }

                Control.SetPadding((int)ScaleHelper.ScaleForHeight(50), (int)ScaleHelper.ScaleForHeight(25), (int)ScaleHelper.ScaleForHeight(50), (int)ScaleHelper.ScaleForHeight(25));
                
                // The handler only writes StrokeColor on the element, and the native background
                // changes only if that property change passes the check in
                // OnElementPropertyChanged.
                Control.FocusChange += (b, focusChangeEventArgs) =>
                {
                    if (focusChangeEventArgs.HasFocus)
                    {
                        roundedEditor.StrokeColor = ObroriaColor.Cyan;
                        return;
                    }
                    roundedEditor.StrokeColor = Color.Transparent;
                };
            }
        }

        /// <summary>
        /// On Element Property Changed
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">e</param>
        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            // The changed property name is compared with the name of
            // RoundedEntry.StrokeColorProperty.
            if (e.PropertyName == RoundedEntry.StrokeColorProperty.PropertyName)
            {
                SetControlBackground();
            }
        }

        /// <summary>
        /// SetControlBackground
        /// </summary>
        private void SetControlBackground()
        {
            var element = (RoundedEditor)Element;
            var drawable = new GradientDrawable();
            // The stroke is 4 pixels wide, and the corner radius is one more than the element's
            // CornerRadius.
            drawable.SetCornerRadius(element.CornerRadius + 1);
            drawable.SetStroke(4, element.StrokeColor.ToAndroid());
            // A white background gets no fill color, so only the stroke is drawn.
            if (element.BackgroundColor != Color.White)
            {
                // For example, a focused editor with a cyan stroke gets SelectedEntryColor, while
                // a blurred one with a transparent stroke gets DropdownBackColor.
                if (element.StrokeColor == ObroriaColor.Red || element.StrokeColor == ObroriaColor.Cyan)
                {
                    drawable.SetColor((int)ObroriaColor.SelectedEntryColor.ToAndroid());
                }
                else
                {
                    drawable.SetColor((int)ObroriaColor.DropdownBackColor.ToAndroid());
                }
            }
            Control.Background = drawable;
        }
    }
}
