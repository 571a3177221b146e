/*
 * Extends ItemsScrollView by giving every item view DataTemplateViewHeight as its height request.
 * The three colour properties are only stored here, for templates to bind to.
 */
using Xamarin.Forms;

namespace Obroria.Controls
{
    /// <summary>
    /// The how-to card strip: each card is DataTemplateViewHeight high, in the slide and text
    /// colours its template binds to.
    /// </summary>
    public class HorizontalSnapScrollView : ItemsScrollView
    {
        /// <summary>
        /// -1 is the Xamarin.Forms value for no size request, so item views size themselves until a
        /// height is set.
        /// </summary>
        public static readonly BindableProperty DataTemplateViewHeightProperty = BindableProperty.Create(nameof(DataTemplateViewHeight), typeof(double), typeof(HorizontalSnapScrollView), -1d);
        public static readonly BindableProperty SlideColorProperty = BindableProperty.Create(nameof(SlideColor), typeof(Color), typeof(HorizontalSnapScrollView), Color.White);
        public static readonly BindableProperty TextContentColorProperty = BindableProperty.Create(nameof(TextContentColor), typeof(Color), typeof(HorizontalSnapScrollView), Color.White);
        public static readonly BindableProperty TextHeaderColorProperty = BindableProperty.Create(nameof(TextHeaderColor), typeof(Color), typeof(HorizontalSnapScrollView), Color.White);

        public double DataTemplateViewHeight
        {
            get => (double)GetValue(DataTemplateViewHeightProperty);
            set => SetValue(DataTemplateViewHeightProperty, value);
        }

        public Color SlideColor
        {
            get => (Color)GetValue(SlideColorProperty);
            set => SetValue(SlideColorProperty, value);
        }

        public Color TextContentColor
        {
            get => (Color)GetValue(TextContentColorProperty);
            set => SetValue(TextContentColorProperty, value);
        }

        public Color TextHeaderColor
        {
            get => (Color)GetValue(TextHeaderColorProperty);
            set => SetValue(TextHeaderColorProperty, value);
        }

        /// <summary>
        /// Overrides the ItemsScrollView hook, so the height is applied before Render attaches the
        /// tap gesture. The height is read only when views are built; changing
        /// DataTemplateViewHeight later leaves existing views at their old height until the next
        /// Render.
        /// </summary>
        protected override View CreateItemView(object item)
        {
            var view = base.CreateItemView(item);
            view.HeightRequest = DataTemplateViewHeight;
            return view;
        }
    }
}
