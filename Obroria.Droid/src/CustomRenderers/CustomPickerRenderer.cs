/*
 * Android renderer for CustomPicker that replaces the native picker's background with a rounded,
 * bordered shape, optionally layered with an image drawable. When an element is attached, its
 * Forms background color is captured into _backgroundColor and the element's own background is set
 * to transparent, so the color is painted only through the GradientDrawable. SetPickerBackground
 * runs on attach and again whenever BorderColor changes. Each time, it rebuilds the shape from the
 * picker's current border width, border color and corner radius. When Image is set, that name is
 * resolved as a drawable resource and stacked above the shape in a LayerDrawable.
 */
using System.ComponentModel;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using AndroidX.Core.Content;
using Obroria.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Color = Xamarin.Forms.Color;
[assembly: Xamarin.Forms.ExportRenderer(typeof(Obroria.Controls.CustomPicker), typeof(Obroria.Droid.CustomRenderers.CustomPickerRenderer))]

namespace Obroria.Droid.CustomRenderers
{
    public class CustomPickerRenderer : PickerRenderer
    {
        private CustomPicker customPicker;
        private Context context;
        /// <summary>
        /// Color.Default marks "not captured yet". Once the element's original background is stored
        /// here, later element changes do not overwrite it.
        /// </summary>
        private Color _backgroundColor = Color.Default;

        public CustomPickerRenderer(Context context) : base(context)
        {
            this.context = context;
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Picker> e)
        {
            base.OnElementChanged(e);

            if (Control != null && Element != null)
            {
                customPicker = (CustomPicker)Element;

                if (_backgroundColor == Color.Default)
                {
                    _backgroundColor = customPicker.BackgroundColor;
                    // The element goes transparent so only the captured color, drawn by
                    // GetBackgroundDrawable, shows behind the picker.
                    customPicker.BackgroundColor = Color.Transparent;
                }

                SetPickerBackground();
            }
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            // Only BorderColor triggers a rebuild. Changes to BorderWidth, CornerRadius or Image
            // are picked up on the next element change or BorderColor change.
            if (e.PropertyName == CustomPicker.BorderColorProperty.PropertyName)
            {
                SetPickerBackground();
            }
        }

        private void SetPickerBackground()
        {
            if (customPicker != null && Control != null)
            {
                if (string.IsNullOrEmpty(customPicker.Image))
                {
                    Control.Background = GetBackgroundDrawable();
                    // Padding is in pixels. When an image is shown, the right padding drops to 0.
                    Control.SetPadding(50, 25, 50, 25);
                }
                else
                {
                    Control.Background = AddPickerStyles(customPicker.Image);
                    Control.SetPadding(50, 25, 0, 25);
                }
            }
        }

        public LayerDrawable AddPickerStyles(string imagePath)
        {
            Drawable image = this.GetDrawable(imagePath);

            LayerDrawable layerDrawable = new LayerDrawable(new Drawable[] { GetBackgroundDrawable(), image });
            // Layer 1 is the image. It is inset 5 px from the left and by its own width plus
            // ImageMarginRight from the right. For example, a 40 px wide image with a margin of 10
            // gives a right inset of 50 px.
            layerDrawable.SetLayerInset(1, 5, 0, image.IntrinsicWidth + customPicker.ImageMarginRight, 0);

            return layerDrawable;
        }
  
        private Drawable GetDrawable(string imagePath)
        {
            // GetIdentifier looks the name up among this package's drawable resources and returns
            // 0 when no resource has that name.
            int resID = this.Resources.GetIdentifier(imagePath, "drawable", this.context.PackageName);
            Drawable drawable = ContextCompat.GetDrawable(this.context, resID);

            if (drawable is BitmapDrawable)
            {
                // Scaling to the bitmap's own width and height gives a same-size filtered bitmap.
                // Wrapping it in a new BitmapDrawable lets right gravity pin the image to the
                // right edge of its layer.
                Bitmap bitmap = Bitmap.CreateScaledBitmap(((BitmapDrawable)drawable).Bitmap, ((BitmapDrawable)drawable).Bitmap.Width, ((BitmapDrawable)drawable).Bitmap.Height, true);
                return new BitmapDrawable(this.Resources, bitmap) { Gravity = GravityFlags.Right };
            }
            // Drawables that are not bitmaps, such as vectors, are returned as loaded, without
            // right gravity.
            return drawable;
        }

        private GradientDrawable GetBackgroundDrawable()
        {
            GradientDrawable gd = new GradientDrawable();

            // Without a picker the shape has no fill, stroke or rounding.
            if (customPicker != null)
            {
                gd.SetColor(_backgroundColor.ToAndroid());
                // BorderWidth is the stroke width in pixels, and the stroke color is built as a
                // single-state ColorStateList.
                gd.SetStroke(customPicker.BorderWidth, ColorStateList.ValueOf(customPicker.BorderColor.ToAndroid()));
                gd.SetCornerRadius((float)customPicker.CornerRadius);
            }

            return gd;
        }
    }
}
