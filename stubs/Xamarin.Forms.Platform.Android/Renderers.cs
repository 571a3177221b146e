// Stand-in for Xamarin.Forms.Platform.Android (renderers, effects, extensions): the base classes the app's renderers
// and effects derive from. A renderer keeps its element, follows its property changes and makes its native control
// (a plain view of the Mono.Android stand-in); nothing is drawn on this host.
using System;
using System.ComponentModel;
using Android.Content;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.Core.Widget;
using AndroidX.Fragment.App;
using AColor = Android.Graphics.Color;
using AView = Android.Views.View;

namespace Xamarin.Forms.Platform.Android
{
    public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
    {
        public ElementChangedEventArgs(TElement oldElement, TElement newElement)
        {
            OldElement = oldElement;
            NewElement = newElement;
        }

        public TElement OldElement { get; }
        public TElement NewElement { get; }
    }

    public class VisualElementChangedEventArgs : ElementChangedEventArgs<VisualElement>
    {
        public VisualElementChangedEventArgs(VisualElement oldElement, VisualElement newElement) : base(oldElement, newElement) { }
    }

    public static class ColorExtensions
    {
        public static AColor ToAndroid(this Color self)
            => self == Color.Default ? AColor.Transparent : new AColor((byte)(255 * self.R), (byte)(255 * self.G), (byte)(255 * self.B), (byte)(255 * self.A));
    }

    public static class ContextExtensions
    {
        public static double FromPixels(this Context self, double pixels) => pixels / self.Resources.DisplayMetrics.Density;
    }

    public class FormsViewGroup : ViewGroup
    {
        public FormsViewGroup(Context context) : base(context) { }
    }

    public class FormsEditText : EditText
    {
        public FormsEditText(Context context) : base(context) { }
    }

    public abstract class VisualElementRenderer<TElement> : FormsViewGroup where TElement : VisualElement
    {
        protected VisualElementRenderer(Context context) : base(context) { }

        [Obsolete("This constructor is obsolete as of version 2.5. Please use VisualElementRenderer(Context) instead.")]
        protected VisualElementRenderer() : base(Forms.Context) { }

        public TElement Element { get; private set; }
        public ViewGroup ViewGroup => this;
        protected IPageController PageController => Element as IPageController;

        public event EventHandler<ElementChangedEventArgs<TElement>> ElementChanged;

        public void SetElement(TElement element)
        {
            var oldElement = Element;
            if (oldElement != null)
                oldElement.PropertyChanged -= OnElementPropertyChanged;
            Element = element;
            if (element != null)
                element.PropertyChanged += OnElementPropertyChanged;
            OnElementChanged(new ElementChangedEventArgs<TElement>(oldElement, element));
        }

        protected virtual void OnElementChanged(ElementChangedEventArgs<TElement> e) => ElementChanged?.Invoke(this, e);
        protected virtual void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e) { }
        public void UpdateLayout() => Layout(Left, Top, Right, Bottom);

        protected override void Dispose(bool disposing)
        {
            if (disposing && Element != null)
                Element.PropertyChanged -= OnElementPropertyChanged;
            base.Dispose(disposing);
        }
    }

    public abstract class ViewRenderer<TView, TNativeView> : VisualElementRenderer<TView> where TView : View where TNativeView : AView
    {
        protected ViewRenderer(Context context) : base(context) { }

        [Obsolete("This constructor is obsolete as of version 2.5. Please use ViewRenderer(Context) instead.")]
        protected ViewRenderer() { }

        public TNativeView Control { get; private set; }

        protected virtual TNativeView CreateNativeControl() => (TNativeView)Activator.CreateInstance(typeof(TNativeView), Context);

        protected void SetNativeControl(TNativeView control)
        {
            if (Control != null)
                RemoveView(Control);
            Control = control;
            if (control != null)
                AddView(control);
        }

        protected override void OnElementChanged(ElementChangedEventArgs<TView> e)
        {
            // In this stub the base renderer makes the native control itself when an element
            // arrives, no control is set yet and the control type is concrete. It does so through
            // CreateNativeControl, which builds TNativeView from its Context constructor. In
            // Xamarin.Forms, CreateNativeControl returns default, and each renderer calls
            // SetNativeControl on its own.
            if (e.NewElement != null && Control == null && !typeof(TNativeView).IsAbstract && typeof(TNativeView) != typeof(AView))
                SetNativeControl(CreateNativeControl());
            base.OnElementChanged(e);
        }

        protected override void OnLayout(bool changed, int l, int t, int r, int b) => Control?.Layout(0, 0, r - l, b - t);
    }

    public class ViewRenderer : ViewRenderer<View, AView>
    {
        public ViewRenderer(Context context) : base(context) { }
        [Obsolete] public ViewRenderer() { }
    }

    public class LabelRenderer : ViewRenderer<Label, TextView>
    {
        public LabelRenderer(Context context) : base(context) { }
        [Obsolete] public LabelRenderer() { }
    }

    public class ButtonRenderer : ViewRenderer<Button, global::Android.Widget.Button>
    {
        public ButtonRenderer(Context context) : base(context) { }
        [Obsolete] public ButtonRenderer() { }
    }

    public class WebViewRenderer : ViewRenderer<WebView, global::Android.Webkit.WebView>
    {
        public WebViewRenderer(Context context) : base(context) { }
        [Obsolete] public WebViewRenderer() { }
    }

    public class PickerRenderer : ViewRenderer<Picker, EditText>
    {
        public PickerRenderer(Context context) : base(context) { }
        [Obsolete] public PickerRenderer() { }
    }

    public class SwitchRenderer : ViewRenderer<Switch, global::Android.Widget.Switch>
    {
        public SwitchRenderer(Context context) : base(context) { }
        [Obsolete] public SwitchRenderer() { }
    }

    public class FrameRenderer : VisualElementRenderer<Frame>
    {
        public FrameRenderer(Context context) : base(context) { }
        [Obsolete] public FrameRenderer() { }
    }

    public class EditorRenderer : ViewRenderer<Editor, FormsEditText>
    {
        public EditorRenderer(Context context) : base(context) { }
        [Obsolete] public EditorRenderer() { }
    }

    public class EntryRenderer : ViewRenderer<Entry, FormsEditText>
    {
        public EntryRenderer(Context context) : base(context) { }
        [Obsolete] public EntryRenderer() { }
    }

    public class DatePickerRenderer : ViewRenderer<DatePicker, EditText>
    {
        public DatePickerRenderer(Context context) : base(context) { }
        [Obsolete] public DatePickerRenderer() { }

        protected virtual global::Android.App.DatePickerDialog CreateDatePickerDialog(int year, int month, int day)
            => new global::Android.App.DatePickerDialog(Context, (o, e) => Element.Date = e.Date, year, month, day);
    }

    public class TimePickerRenderer : ViewRenderer<TimePicker, EditText>
    {
        public TimePickerRenderer(Context context) : base(context) { }
        [Obsolete] public TimePickerRenderer() { }
    }

    public class ProgressBarRenderer : ViewRenderer<ProgressBar, global::Android.Widget.ProgressBar>
    {
        public ProgressBarRenderer(Context context) : base(context) { }
        [Obsolete] public ProgressBarRenderer() { }
    }

    public class ImageRenderer : ViewRenderer<Image, ImageView>
    {
        public ImageRenderer(Context context) : base(context) { }
        [Obsolete] public ImageRenderer() { }
    }

    public class PageRenderer : VisualElementRenderer<Page>
    {
        public PageRenderer(Context context) : base(context) { }
        [Obsolete] public PageRenderer() { }
    }

    public class ScrollViewRenderer : NestedScrollView
    {
        public ScrollViewRenderer(Context context) : base(context) { }
        [Obsolete] public ScrollViewRenderer() : base(Forms.Context) { }

        public VisualElement Element { get; private set; }

        public event EventHandler<VisualElementChangedEventArgs> ElementChanged;

        public void SetElement(VisualElement element)
        {
            var oldElement = Element;
            Element = element;
            OnElementChanged(new VisualElementChangedEventArgs(oldElement, element));
        }

        protected virtual void OnElementChanged(VisualElementChangedEventArgs e) => ElementChanged?.Invoke(this, e);
    }

    public abstract class PlatformEffect : PlatformEffect<ViewGroup, AView>
    {
    }
}

namespace Xamarin.Forms.Platform.Android.FastRenderers
{
    public class LabelRenderer : TextView
    {
        public LabelRenderer(Context context) : base(context) { }

        public Label Element { get; private set; }
        protected TextView Control => this;

        public event EventHandler<ElementChangedEventArgs<Label>> ElementChanged;

        /// <summary>
        /// In this stub, SetElement only stores the label and raises ElementChanged. It copies
        /// nothing from the label into the text view, whereas Xamarin.Forms' fast label renderer
        /// shows the label's text and style.
        /// </summary>
        public void SetElement(Label element)
        {
            var oldElement = Element;
            Element = element;
            OnElementChanged(new ElementChangedEventArgs<Label>(oldElement, element));
        }

        protected virtual void OnElementChanged(ElementChangedEventArgs<Label> e) => ElementChanged?.Invoke(this, e);
    }
}

namespace Xamarin.Forms.Platform.Android.AppCompat
{
    public class ButtonRenderer : ViewRenderer<Button, AppCompatButton>
    {
        public ButtonRenderer(Context context) : base(context) { }
        [Obsolete] public ButtonRenderer() { }
    }

    public class NavigationPageRenderer : VisualElementRenderer<NavigationPage>
    {
        public NavigationPageRenderer(Context context) : base(context) { }
        [Obsolete] public NavigationPageRenderer() { }

        protected virtual int TransitionDuration { get; set; } = 220;

        /// <summary>
        /// This stub's body is empty and leaves the transaction as it is. Xamarin.Forms sets an
        /// open transition on a push and a close transition on a pop.
        /// </summary>
        protected virtual void SetupPageTransition(FragmentTransaction transaction, bool isPush) { }
    }
}
