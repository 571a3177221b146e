/*
 * Rebuilds the grid from scratch whenever the items, template, stride or orientation changes. Each
 * rebuild drops all children and definitions, adds stride definitions on the fixed axis and places
 * each item's view by its index. Item changes arrive through ItemViews.Track, so any change
 * notification from an observable source also causes a full rebuild.
 */
using System.Collections;
using System.Collections.Specialized;
using Xamarin.Forms;

namespace Obroria.Controls
{
    /// <summary>
    /// A grid that lays out one templated view per item, Stride items to a row (or to a column when
    /// Orientation is Horizontal).
    /// </summary>
    public class GridViewList : Grid
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(GridViewList),
            propertyChanged: (b, o, n) => ItemViews.Track(o, n, ((GridViewList)b).OnItemsChanged));

        public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(GridViewList),
            propertyChanged: (b, o, n) => ((GridViewList)b).Rebuild());

        public static readonly BindableProperty StrideProperty = BindableProperty.Create(nameof(Stride), typeof(int), typeof(GridViewList), 1,
            propertyChanged: (b, o, n) => ((GridViewList)b).Rebuild());

        public static readonly BindableProperty OrientationProperty = BindableProperty.Create(nameof(Orientation), typeof(StackOrientation), typeof(GridViewList), StackOrientation.Vertical,
            propertyChanged: (b, o, n) => ((GridViewList)b).Rebuild());

        public IEnumerable ItemsSource
        {
            get => (IEnumerable)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public DataTemplate ItemTemplate
        {
            get => (DataTemplate)GetValue(ItemTemplateProperty);
            set => SetValue(ItemTemplateProperty, value);
        }

        public int Stride
        {
            get => (int)GetValue(StrideProperty);
            set => SetValue(StrideProperty, value);
        }

        public StackOrientation Orientation
        {
            get => (StackOrientation)GetValue(OrientationProperty);
            set => SetValue(OrientationProperty, value);
        }

        void OnItemsChanged(object sender, NotifyCollectionChangedEventArgs e) => Rebuild();

        void Rebuild()
        {
            Children.Clear();
            RowDefinitions.Clear();
            ColumnDefinitions.Clear();
            // With no source or no template, the grid stays empty after the clear above.
            if (ItemsSource == null || ItemTemplate == null)
                return;

            // A stride below 1 is treated as 1, which also keeps the division and modulo in the
            // placement below from dividing by zero.
            var stride = Stride < 1 ? 1 : Stride;
            for (var i = 0; i < stride; i++)
            {
                // Only the fixed axis gets definitions. Vertical fills rows across stride star
                // columns that share the width equally. Horizontal fills columns down stride
                // auto-height rows.
                if (Orientation == StackOrientation.Vertical)
                    ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                else
                    RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            }

            var index = 0;
            foreach (var item in ItemsSource)
            {
                var view = ItemViews.Create(ItemTemplate, item, this);
                // Example with stride 3 and index 4: Vertical puts it in column 4 % 3 = 1, row 4 /
                // 3 = 1. Horizontal swaps the pair, so index 5 goes to column 1, row 2.
                if (Orientation == StackOrientation.Vertical)
                    Children.Add(view, index % stride, index / stride);
                else
                    Children.Add(view, index / stride, index % stride);
                index++;
            }
        }
    }
}
