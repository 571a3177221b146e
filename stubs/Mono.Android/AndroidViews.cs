// Stand-in for Mono.Android (Android.Views, Android.Widget, Android.Webkit): native views as plain objects that keep
// their properties. The host shows no screen, so nothing measures or draws them; events fire when code raises them.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;

namespace Android.Views
{
    [Flags]
    public enum GravityFlags { NoGravity = 0, Top = 48, Bottom = 80, Left = 3, Right = 5, CenterVertical = 16, CenterHorizontal = 1, Center = 17, Start = 8388611, End = 8388613 }

    [Flags]
    public enum WindowManagerFlags { KeepScreenOn = 128, Fullscreen = 1024 }

    public enum MotionEventActions { Down = 0, Up = 1, Move = 2, Cancel = 3 }

    public interface IViewParent : IJavaObject { }

    public interface IWindowManager : IJavaObject
    {
        Display DefaultDisplay { get; }
    }

    internal class WindowManagerImpl : Java.Lang.Object, IWindowManager
    {
        public Display DefaultDisplay { get; } = new Display();
    }

    public class Display : Java.Lang.Object
    {
        public void GetMetrics(Android.Util.DisplayMetrics outMetrics) => outMetrics.SetTo(Android.Util.DisplayMetrics.Default());
    }

    public class Window : Java.Lang.Object
    {
        public WindowManagerFlags Flags { get; private set; }
        public View DecorView { get; } = new View(null);
        public void AddFlags(WindowManagerFlags flags) => Flags |= flags;
        public void ClearFlags(WindowManagerFlags flags) => Flags &= ~flags;
        public void SetStatusBarColor(Color color) { }
        public void SetNavigationBarColor(Color color) { }
    }

    public class MotionEvent : Java.Lang.Object
    {
        public MotionEventActions Action { get; set; }
        public float RawX { get; set; }
        public float RawY { get; set; }
        public float X { get; set; }
        public float GetX() => X;
    }

    public interface IMenuItem : IJavaObject
    {
        Drawable Icon { get; }
    }

    public interface IMenu : IJavaObject
    {
        int Size();
        IMenuItem GetItem(int index);
    }

    public class View : Java.Lang.Object
    {
        public View(Context context) { Context = context; }

        public Context Context { get; }
        public Android.Content.Res.Resources Resources => Context?.Resources;
        /// <summary>
        /// Id starts at 0 in this stub, while Android views start at NO_ID, which is -1, so
        /// FindViewById(0) here finds the first view whose id was never set.
        /// </summary>
        public int Id { get; set; }
        public int Width => Right - Left;
        public int Height => Bottom - Top;
        public int Left { get; private set; }
        public int Top { get; private set; }
        public int Right { get; private set; }
        public int Bottom { get; private set; }
        public int PaddingStart { get; private set; }
        public int PaddingTop { get; private set; }
        public int PaddingRight { get; private set; }
        public int PaddingBottom { get; private set; }
        public float ScaleY { get; set; } = 1;
        public bool LongClickable { get; set; }
        public bool HorizontalScrollBarEnabled { get; set; }
        public bool VerticalScrollBarEnabled { get; set; }
        public bool NestedScrollingEnabled { get; set; }
        public string ContentDescription { get; set; }
        public Drawable Background { get; set; }
        public ViewGroup.LayoutParams LayoutParameters { get; set; }
        public IViewParent Parent { get; internal set; }
        public Android.OS.IBinder WindowToken => null;

        public event EventHandler<LongClickEventArgs> LongClick;
        public event EventHandler<FocusChangeEventArgs> FocusChange;

        IOnTouchListener touchListener;
        public void SetOnTouchListener(IOnTouchListener l) => touchListener = l;

        /// <summary>
        /// OnLayout runs on every call in this stub, with changed false when the bounds repeat.
        /// Android skips onLayout unless the bounds changed or a layout was requested.
        /// </summary>
        public void Layout(int l, int t, int r, int b)
        {
            var changed = l != Left || t != Top || r != Right || b != Bottom;
            Left = l; Top = t; Right = r; Bottom = b;
            OnLayout(changed, l, t, r, b);
        }

        public void SetPadding(int left, int top, int right, int bottom) { PaddingStart = left; PaddingTop = top; PaddingRight = right; PaddingBottom = bottom; }
        public void SetBackgroundColor(Color color) => Background = new ColorDrawable(color);
        public void SetBackgroundResource(int resid) => Background = Context?.Resources?.GetDrawable(resid);
        /// <summary>
        /// FocusChange is raised with false even when the view never had focus, where Android's
        /// clearFocus does nothing for an unfocused view.
        /// </summary>
        public void ClearFocus() => FocusChange?.Invoke(this, new FocusChangeEventArgs(false));
        public View FindViewById(int id) => Id == id ? this : (this as ViewGroup)?.FindChild(id);
        public T FindViewById<T>(int id) where T : View => FindViewById(id) as T;
        public void SetWillNotDraw(bool willNotDraw) { }
        public void Invalidate() { }
        public void RequestLayout() { }
        protected void SetMeasuredDimension(int measuredWidth, int measuredHeight) { }

        protected virtual void OnDraw(Canvas canvas) { }
        protected virtual void OnLayout(bool changed, int left, int top, int right, int bottom) { }
        protected virtual void OnMeasure(int widthMeasureSpec, int heightMeasureSpec) { }
        protected virtual void OnDetachedFromWindow() { }

        public interface IOnTouchListener : IJavaObject
        {
            bool OnTouch(View v, MotionEvent e);
        }

        public class LongClickEventArgs : EventArgs
        {
            public LongClickEventArgs(bool handled) { Handled = handled; }
            public bool Handled { get; set; }
        }

        public class FocusChangeEventArgs : EventArgs
        {
            public FocusChangeEventArgs(bool hasFocus) { HasFocus = hasFocus; }
            public bool HasFocus { get; }
        }
    }

    internal class ColorDrawable : Drawable
    {
        public ColorDrawable(Color color) { Color = color; }
        public Color Color { get; }
    }

    public class ViewGroup : View, IViewParent
    {
        readonly List<View> children = new List<View>();
        public ViewGroup(Context context) : base(context) { }

        internal View FindChild(int id) => children.Select(c => c.FindViewById(id)).FirstOrDefault(v => v != null);
        public int ChildCount => children.Count;
        public View GetChildAt(int index) => index < children.Count ? children[index] : null;
        /// <summary>
        /// There is no check for an existing parent. Android throws IllegalStateException when the
        /// child already has one, while here the view is listed in both groups and Parent points at
        /// the last group.
        /// </summary>
        public virtual void AddView(View child) { children.Add(child); child.Parent = this; }
        public virtual void AddView(View child, LayoutParams @params) { child.LayoutParameters = @params; AddView(child); }
        public virtual void RemoveView(View view) { children.Remove(view); view.Parent = null; }

        public class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1;
            public const int WrapContent = -2;
            public int Width;
            public int Height;
            public LayoutParams(int width, int height) { Width = width; Height = height; }
            /// <summary>
            /// A null source falls back to MatchParent by WrapContent in this stub. Android's copy
            /// constructor reads the source's fields and so fails on null.
            /// </summary>
            public LayoutParams(LayoutParams source) : this(source?.Width ?? MatchParent, source?.Height ?? WrapContent) { }
        }

        public class MarginLayoutParams : LayoutParams
        {
            public int LeftMargin, TopMargin, RightMargin, BottomMargin;
            public MarginLayoutParams(int width, int height) : base(width, height) { }
            public MarginLayoutParams(LayoutParams source) : base(source) { }
            public void SetMargins(int left, int top, int right, int bottom) { LeftMargin = left; TopMargin = top; RightMargin = right; BottomMargin = bottom; }
        }
    }

    public interface ISurfaceHolderCallback : IJavaObject
    {
        void SurfaceChanged(ISurfaceHolder holder, Format format, int width, int height);
        void SurfaceCreated(ISurfaceHolder holder);
        void SurfaceDestroyed(ISurfaceHolder holder);
    }

    public interface ISurfaceHolder : IJavaObject
    {
        void AddCallback(ISurfaceHolderCallback callback);
    }

    public class SurfaceView : View
    {
        /// <summary>
        /// Callbacks are collected but never called. Android calls SurfaceCreated, SurfaceChanged
        /// and SurfaceDestroyed as the surface comes and goes.
        /// </summary>
        class Holder_ : Java.Lang.Object, ISurfaceHolder
        {
            public readonly List<ISurfaceHolderCallback> Callbacks = new List<ISurfaceHolderCallback>();
            public void AddCallback(ISurfaceHolderCallback callback) => Callbacks.Add(callback);
        }

        public SurfaceView(Context context) : base(context) { }
        public ISurfaceHolder Holder { get; } = new Holder_();
    }
}

namespace Android.Views.InputMethods
{
    public enum ImeAction { ImeNull = 0, None = 1, Go = 2, Search = 3, Send = 4, Next = 5, Done = 6 }

    [Flags]
    public enum HideSoftInputFlags { None = 0, ImplicitOnly = 1 }

    public class InputMethodManager : Java.Lang.Object
    {
        public bool HideSoftInputFromWindow(Android.OS.IBinder windowToken, HideSoftInputFlags flags) => windowToken != null;
    }
}

namespace Android.Widget
{
    using Android.Views;

    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context) : base(context) { }

        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
            public GravityFlags Gravity { get; set; }
        }
    }

    public class RelativeLayout : ViewGroup
    {
        public RelativeLayout(Context context) : base(context) { }

        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
        }
    }

    public class TextView : View
    {
        public TextView(Context context) : base(context) { }

        public string Text { get; set; }
        public GravityFlags Gravity { get; set; }
        public PaintFlags PaintFlags { get; set; }
        public Java.Util.Locale TextLocale { get; set; }
        public Android.Views.InputMethods.ImeAction ImeOptions { get; set; }
        public Android.Text.Method.ITransformationMethod TransformationMethod { get; set; }
        public Typeface Typeface { get; set; }
        public float TextSize { get; private set; }
        Drawable[] compound = new Drawable[4];

        public event EventHandler<EditorActionEventArgs> EditorAction;

        public void SetAllCaps(bool allCaps) { }
        public void SetTextColor(Color color) { }
        public void SetHintTextColor(Color color) { }
        public void SetLineSpacing(float add, float mult) { }
        /// <summary>
        /// The unit is dropped, so SetTextSize(Sp, 14) gives TextSize 14. Android converts to
        /// pixels, which at a scaled density of 2.75 would be 38.5.
        /// </summary>
        public void SetTextSize(Android.Util.ComplexUnitType unit, float size) => TextSize = size;
        public void SetImeActionLabel(string label, Android.Views.InputMethods.ImeAction actionId) { }
        public void SetCompoundDrawablesRelativeWithIntrinsicBounds(Drawable start, Drawable top, Drawable end, Drawable bottom) => compound = new[] { start, top, end, bottom };
        public void SetCompoundDrawablesRelativeWithIntrinsicBounds(int start, int top, int end, int bottom)
            => compound = new[] { Res(start), Res(top), Res(end), Res(bottom) };
        Drawable Res(int id) => id == 0 ? null : Context?.Resources?.GetDrawable(id);
        public Drawable[] GetCompoundDrawables() => (Drawable[])compound.Clone();

        public class EditorActionEventArgs : EventArgs
        {
            public EditorActionEventArgs(bool handled, Android.Views.InputMethods.ImeAction actionId, KeyEvent e) { Handled = handled; ActionId = actionId; }
            public bool Handled { get; set; }
            public Android.Views.InputMethods.ImeAction ActionId { get; }
        }
    }

    public class KeyEvent : Java.Lang.Object { }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context) { }
        public void SetSelection(int index) { }
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context) { }
    }

    public class CompoundButton : Button
    {
        public CompoundButton(Context context) : base(context) { }
        public bool Checked { get; set; }
    }

    public class Switch : CompoundButton
    {
        public Switch(Context context) : base(context) { }
        public Drawable TrackDrawable { get; set; } = new Drawable();
    }

    public class ImageView : View
    {
        public ImageView(Context context) : base(context) { }
        public ColorFilter ColorFilter { get; private set; }
        public void SetColorFilter(ColorFilter cf) => ColorFilter = cf;
        public void SetColorFilter(Color color, PorterDuff.Mode mode) => ColorFilter = new PorterDuffColorFilter(color, mode);
        public void ClearColorFilter() => ColorFilter = null;
        public void SetImageResource(int resId) => Background = Context?.Resources?.GetDrawable(resId);
        public void SetScaleType(ScaleType scaleType) { }

        public sealed class ScaleType : Java.Lang.Enum
        {
            public static ScaleType CenterInside { get; } = new ScaleType();
            public static ScaleType FitCenter { get; } = new ScaleType();
        }
    }

    public class ProgressBar : View
    {
        public ProgressBar(Context context) : base(context) { }
        public Drawable ProgressDrawable { get; set; }
        public int Progress { get; set; }
        public int Max { get; set; } = 100;
        public Android.Content.Res.ColorStateList ProgressBackgroundTintList { get; set; }
    }

    public class DatePicker : FrameLayout
    {
        public DatePicker(Context context) : base(context) { }
        public DateTime DateTime { get; set; }
    }

    public class VideoView : SurfaceView
    {
        public VideoView(Context context) : base(context) { }
        public bool IsPlaying { get; private set; }
        public event EventHandler Completion;
        public virtual void SetVideoURI(Android.Net.Uri uri) { }
        /// <summary>
        /// IsPlaying becomes true with or without a video URI, and Completion is never raised.
        /// Android reports playing only once a source is prepared.
        /// </summary>
        public void Start() => IsPlaying = true;
        public void Pause() => IsPlaying = false;
        public void StopPlayback() => IsPlaying = false;
        public void SeekTo(int msec) { }
    }
}

namespace Android.Webkit
{
    public class WebSettings : Java.Lang.Object
    {
        public bool JavaScriptEnabled { get; set; }
    }

    public class WebViewClient : Java.Lang.Object
    {
        public virtual void OnPageFinished(WebView view, string url) { }
    }

    public class WebView : Android.Views.ViewGroup
    {
        WebViewClient client;
        public WebView(Context context) : base(context) { }
        public WebSettings Settings { get; } = new WebSettings();
        public int ContentHeight { get; private set; }
        public string Url { get; private set; }
        public void SetWebViewClient(WebViewClient client) => this.client = client;
        /// <summary>
        /// OnPageFinished runs at once, on the calling thread, before LoadUrl returns, and
        /// ContentHeight stays 0. Android loads the page asynchronously and calls back later.
        /// </summary>
        public void LoadUrl(string url)
        {
            Url = url;
            client?.OnPageFinished(this, url);
        }
        public void LoadDataWithBaseURL(string baseUrl, string data, string mimeType, string encoding, string historyUrl)
        {
            Url = baseUrl;
            client?.OnPageFinished(this, baseUrl);
        }
    }
}
