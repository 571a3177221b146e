// Stand-in for Mono.Android (Android.Graphics): colours, shapes and drawables as plain values. The host draws
// nothing on a screen; renderers that build these get objects that keep what was set on them.
using System;
using Android.Runtime;

namespace Android.Graphics
{
    public struct Color
    {
        readonly int argb;
        public Color(int argb) { this.argb = argb; }
        public Color(byte r, byte g, byte b, byte a) { argb = (a << 24) | (r << 16) | (g << 8) | b; }
        public byte A => (byte)(argb >> 24);
        public byte R => (byte)(argb >> 16);
        public byte G => (byte)(argb >> 8);
        public byte B => (byte)argb;
        public int ToArgb() => argb;
        public static implicit operator int(Color color) => color.argb;
        public static explicit operator Color(int argb) => new Color(argb);
        public static Color Transparent => new Color(0);
        public static Color White => new Color(unchecked((int)0xffffffff));
        public static Color Black => new Color(unchecked((int)0xff000000));
    }

    [Flags]
    public enum PaintFlags { AntiAlias = 1, UnderlineText = 8 }

    public enum Format { Unknown = 0, Translucent = -3, Transparent = -2, Opaque = -1 }

    public class Paint : Java.Lang.Object
    {
        public bool Dither { get; set; }
        public Shader Shader { get; private set; }
        public Shader SetShader(Shader shader) => Shader = shader;
    }

    public class Canvas : Java.Lang.Object
    {
        int saves;
        public int Save() => ++saves;
        public void Restore() => saves--;
        /// <summary>
        /// ClipPath ignores the path and always returns true, and DrawPaint draws nothing; Android
        /// returns whether the clip that is left is non-empty.
        /// </summary>
        public bool ClipPath(Path path) => true;
        public void DrawPaint(Paint paint) { }
    }

    public class Path : Java.Lang.Object
    {
        /// <summary>
        /// These calls keep no geometry, so a Path here stays empty; on Android they add the round
        /// rectangle to the path.
        /// </summary>
        public void Reset() { }
        public void AddRoundRect(RectF rect, float[] radii, Direction dir) { }
        public void AddRoundRect(RectF rect, float rx, float ry, Direction dir) { }
        public void Close() { }

        public sealed class Direction : Java.Lang.Enum
        {
            public static Direction Cw { get; } = new Direction();
            public static Direction Ccw { get; } = new Direction();
        }
    }

    public class RectF : Java.Lang.Object
    {
        public float Left, Top, Right, Bottom;
        public RectF() { }
        public RectF(float left, float top, float right, float bottom) { Left = left; Top = top; Right = right; Bottom = bottom; }
    }

    public class Rect : Java.Lang.Object
    {
        public int Left, Top, Right, Bottom;
        public Rect() { }
        public Rect(int left, int top, int right, int bottom) { Left = left; Top = top; Right = right; Bottom = bottom; }
        public int Width() => Right - Left;
        public int Height() => Bottom - Top;
    }

    public class Shader : Java.Lang.Object
    {
        public sealed class TileMode : Java.Lang.Enum
        {
            public static TileMode Clamp { get; } = new TileMode();
            public static TileMode Mirror { get; } = new TileMode();
            public static TileMode Repeat { get; } = new TileMode();
        }
    }

    public class LinearGradient : Shader
    {
        public LinearGradient(float x0, float y0, float x1, float y1, int color0, int color1, Shader.TileMode tile) { }
        public LinearGradient(float x0, float y0, float x1, float y1, int[] colors, float[] positions, Shader.TileMode tile) { }
    }

    public class ColorFilter : Java.Lang.Object { }

    public class PorterDuffColorFilter : ColorFilter
    {
        public PorterDuffColorFilter(Color color, PorterDuff.Mode mode) { }
    }

    public sealed class BlendMode : Java.Lang.Enum
    {
        public static BlendMode Saturation { get; } = new BlendMode();
        public static BlendMode Darken { get; } = new BlendMode();
        public static BlendMode Lighten { get; } = new BlendMode();
    }

    public class BlendModeColorFilter : ColorFilter
    {
        public BlendModeColorFilter(Color color, BlendMode mode) { }
    }

    public class PorterDuff : Java.Lang.Object
    {
        public sealed class Mode : Java.Lang.Enum
        {
            public static Mode SrcIn { get; } = new Mode();
            public static Mode Lighten { get; } = new Mode();
            public static Mode Darken { get; } = new Mode();
            public static Mode Multiply { get; } = new Mode();
        }
    }

    public class Bitmap : Java.Lang.Object
    {
        public int Width { get; private set; }
        public int Height { get; private set; }
        /// <summary>
        /// Scaling gives a bitmap of the asked size with no pixels and ignores src and filter;
        /// Android copies src's pixels into the new bitmap.
        /// </summary>
        public static Bitmap CreateScaledBitmap(Bitmap src, int dstWidth, int dstHeight, bool filter) => new Bitmap { Width = dstWidth, Height = dstHeight };
    }

    public class Typeface : Java.Lang.Object
    {
        Typeface(string name) { Name = name; }
        public string Name { get; }
        public static Typeface Default { get; } = new Typeface("sans-serif");

        public static Typeface CreateFromAsset(Android.Content.Res.AssetManager mgr, string path)
        {
            // As on the device, a font asset that is not there fails here.
            using (mgr.Open(path)) { }
            return new Typeface(path);
        }
    }
}

namespace Android.Graphics.Drawables
{
    public class Drawable : Java.Lang.Object
    {
        public Rect Bounds { get; private set; } = new Rect();
        public virtual int IntrinsicWidth => -1;
        public virtual int IntrinsicHeight => -1;
        public ColorFilter ColorFilter { get; private set; }
        public int? Tint { get; private set; }
        public void SetTint(int tintColor) => Tint = tintColor;
        public void SetColorFilter(ColorFilter colorFilter) => ColorFilter = colorFilter;
        public void SetColorFilter(Color color, PorterDuff.Mode mode) => ColorFilter = new PorterDuffColorFilter(color, mode);
        public void SetBounds(int left, int top, int right, int bottom) => Bounds = new Rect(left, top, right, bottom);
    }

    public class GradientDrawable : Drawable
    {
        public int Color { get; private set; }
        public float CornerRadius { get; private set; }
        public void SetColor(int argb) => Color = argb;
        public void SetStroke(int width, Android.Graphics.Color color) { }
        public void SetStroke(int width, Android.Content.Res.ColorStateList colorStateList) { }
        public void SetCornerRadius(float radius) => CornerRadius = radius;
    }

    public class LayerDrawable : Drawable
    {
        public LayerDrawable(Drawable[] layers) { Layers = layers; }
        public Drawable[] Layers { get; }
        public void SetLayerInset(int index, int l, int t, int r, int b) { }
    }

    public class BitmapDrawable : Drawable
    {
        public BitmapDrawable(Android.Content.Res.Resources res, Android.Graphics.Bitmap bitmap) { Bitmap = bitmap; }
        public Android.Graphics.Bitmap Bitmap { get; }
        public Android.Views.GravityFlags Gravity { get; set; }
        /// <summary>
        /// Only the width comes from the bitmap, so IntrinsicHeight stays -1, whereas Android
        /// reports both sizes of the bitmap.
        /// </summary>
        public override int IntrinsicWidth => Bitmap?.Width ?? -1;
    }

    public class ShapeDrawable : Drawable
    {
        /// <summary>
        /// The shape is ignored and the factory is only stored and never called; Android calls its
        /// Resize when the drawable's bounds change.
        /// </summary>
        public ShapeDrawable(Shapes.Shape s) { }
        public ShaderFactory Factory { get; private set; }
        public void SetShaderFactory(ShaderFactory fact) => Factory = fact;

        public abstract class ShaderFactory : Java.Lang.Object
        {
            public abstract Shader Resize(int width, int height);
        }
    }
}

namespace Android.Graphics.Drawables.Shapes
{
    public class Shape : Java.Lang.Object { }

    public class RoundRectShape : Shape
    {
        public RoundRectShape(float[] outerRadii, RectF inset, float[] innerRadii) { }
    }
}
