// Stand-in for Mono.Android (Android.Util, Android.Text, Android.Database, Android.Media): logging to the console,
// display metrics of a 1080x1920 phone at density 2.75, and the formatting helpers, done through .NET.
using System;
using System.Collections.Generic;
using System.Globalization;
using Android.Runtime;

namespace Android.Util
{
    public class AndroidException : Java.Lang.Exception
    {
        public AndroidException(string message) : base(message) { }
    }

    public static class Log
    {
        public static int Debug(string tag, string msg) => Write("D", tag, msg);
        public static int Debug(string tag, string format, params object[] args) => Write("D", tag, string.Format(format, args));

        static int Write(string level, string tag, string msg)
        {
            Console.Error.WriteLine($"{level}/{tag}: {msg}");
            return msg?.Length ?? 0;
        }
    }

    public class DisplayMetrics : Java.Lang.Object
    {
        public float Density;
        public float ScaledDensity;
        public int DensityDpi;
        public int HeightPixels;
        public int WidthPixels;
        public float Xdpi;
        public float Ydpi;

        internal static DisplayMetrics Default() => new DisplayMetrics { Density = 2.75f, ScaledDensity = 2.75f, DensityDpi = 440, WidthPixels = 1080, HeightPixels = 1920, Xdpi = 440, Ydpi = 440 };

        public void SetTo(DisplayMetrics o)
        {
            Density = o.Density; ScaledDensity = o.ScaledDensity; DensityDpi = o.DensityDpi;
            HeightPixels = o.HeightPixels; WidthPixels = o.WidthPixels; Xdpi = o.Xdpi; Ydpi = o.Ydpi;
        }
    }

    public enum ComplexUnitType { Px = 0, Dip = 1, Sp = 2, Pt = 3, In = 4, Mm = 5 }

    public class TypedValue : Java.Lang.Object
    {
        public int Data;

        /// <summary>
        /// A unit outside the six cases gives the value unchanged in this stub, where Android's
        /// applyDimension returns 0.
        /// </summary>
        public static float ApplyDimension(ComplexUnitType unit, float value, DisplayMetrics metrics)
        {
            switch (unit)
            {
                case ComplexUnitType.Dip: return value * metrics.Density;
                case ComplexUnitType.Sp: return value * metrics.ScaledDensity;
                case ComplexUnitType.Pt: return value * metrics.Xdpi / 72;
                case ComplexUnitType.In: return value * metrics.Xdpi;
                case ComplexUnitType.Mm: return value * metrics.Xdpi / 25.4f;
                default: return value;
            }
        }

        // A complex dimension here keeps the whole value in the upper 24 bits and the unit in the low 4 bits.
        internal static int CreateComplexDimension(int value, ComplexUnitType unit) => (value << 8) | (int)unit;

        /// <summary>
        /// This stub rounds with Math.Round, so 2.5 px gives 2 and 0.4 px gives 0. Android adds 0.5
        /// and truncates, which gives 3, and it turns any nonzero size that would round to 0 into 1
        /// or -1.
        /// </summary>
        public static int ComplexToDimensionPixelSize(int data, DisplayMetrics metrics)
            => (int)Math.Round(ApplyDimension((ComplexUnitType)(data & 0xf), data >> 8, metrics));
    }

    public class SparseArray : Java.Lang.Object
    {
        readonly SortedDictionary<int, Java.Lang.Object> items = new SortedDictionary<int, Java.Lang.Object>();
        public int Size() => items.Count;
        public void Put(int key, Java.Lang.Object value) => items[key] = value;
        public Java.Lang.Object ValueAt(int index) => new List<Java.Lang.Object>(items.Values)[index];
    }

    public class Pair : Java.Lang.Object
    {
        public Pair(Java.Lang.Object first, Java.Lang.Object second) { First = first; Second = second; }
        public Java.Lang.Object First { get; }
        public Java.Lang.Object Second { get; }
    }
}

namespace Android.Text
{
    public interface IEditable : IJavaObject { }
}

namespace Android.Text.Format
{
    public static class DateFormat
    {
        /// <summary>
        /// The context is ignored, and the result comes from the current culture's short time
        /// pattern, where Android reads the user's 24-hour setting through the context.
        /// </summary>
        public static bool Is24HourFormat(Android.Content.Context context)
            => !CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern.Contains("t");

        public static Java.Text.DateFormat GetTimeFormat(Android.Content.Context context)
            => new Java.Text.DateFormat(Is24HourFormat(context) ? "HH:mm" : "h:mm tt");
    }

    public static class Formatter
    {
        // Android keeps IPv4 addresses as little-endian ints.
        public static string FormatIpAddress(int ipv4Address)
            => $"{ipv4Address & 0xff}.{(ipv4Address >> 8) & 0xff}.{(ipv4Address >> 16) & 0xff}.{(ipv4Address >> 24) & 0xff}";
    }
}

namespace Android.Text.Method
{
    public interface ITransformationMethod : IJavaObject { }

    public class PasswordTransformationMethod : Java.Lang.Object, ITransformationMethod
    {
        public static PasswordTransformationMethod Instance { get; } = new PasswordTransformationMethod();
    }
}

namespace Android.Database
{
    public interface ICursor : IJavaObject { }
}

namespace Android.Media
{
    public enum MetadataKey { VideoHeight = 19, VideoWidth = 18 }

    public class MediaMetadataRetriever : Java.Lang.Object
    {
        public void SetDataSource(string path) { }
        public void SetDataSource(string uri, IDictionary<string, string> headers) { }
        public void SetDataSource(Android.Content.Context context, Android.Net.Uri uri) { }
        // The host plays no media; a video has no frames and so no size.
        public string ExtractMetadata(MetadataKey keyCode) => null;
    }
}
