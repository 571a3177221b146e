/*
 * Render replaces the whole content with a fresh StackLayout. Each item view comes from the
 * virtual CreateItemView and gets a tap recognizer whose closure holds that item and view.
 * ItemsSource changes pass through ItemViews.Track, so an observable collection re-renders on
 * every change notification, and its handler is removed when the source is replaced.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Windows.Input;
using Xamarin.Forms;

namespace Obroria.Controls
{
    /// <summary>
    /// A scroll view holding one templated view per item of ItemsSource, stacked along its
    /// Orientation. A tap on an item raises ItemSelected with the item and runs SelectedCommand with
    /// the item's view (the video card that the pages' open-player commands take).
    /// </summary>
    public class ItemsScrollView : ScrollView
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(ItemsScrollView),
            propertyChanged: (b, o, n) => ItemViews.Track(o, n, ((ItemsScrollView)b).OnItemsChanged));

        public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(ItemsScrollView),
            propertyChanged: (b, o, n) => ((ItemsScrollView)b).Render());

        public static readonly BindableProperty SelectedCommandProperty = BindableProperty.Create(nameof(SelectedCommand), typeof(ICommand), typeof(ItemsScrollView));

        public event EventHandler<ItemTappedEventArgs> ItemSelected;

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

        public ICommand SelectedCommand
        {
            get => (ICommand)GetValue(SelectedCommandProperty);
            set => SetValue(SelectedCommandProperty, value);
        }

        void OnItemsChanged(object sender, NotifyCollectionChangedEventArgs e) => Render();

        /// <summary>
        /// Public, so callers can force a rebuild; changing Orientation triggers none by itself.
        /// </summary>
        public void Render()
        {
            // Orientation is read at render time. A Horizontal scroll gets a horizontal stack;
            // Vertical or Both gets a vertical one.
            var stack = new StackLayout { Orientation = Orientation == ScrollOrientation.Horizontal ? StackOrientation.Horizontal : StackOrientation.Vertical };
            if (ItemsSource != null && ItemTemplate != null)
            {
                foreach (var item in ItemsSource)
                {
                    var view = CreateItemView(item);
                    var tap = new TapGestureRecognizer();
                    // The foreach variable is fresh on each iteration in C# 5 and later, so each
                    // closure keeps its own item and view.
                    tap.Tapped += (s, e) => OnItemTapped(item, view);
                    view.GestureRecognizers.Add(tap);
                    stack.Children.Add(view);
                }
            }
            Content = stack;
        }

        protected virtual View CreateItemView(object item) => ItemViews.Create(ItemTemplate, item, this);

        void OnItemTapped(object item, View view)
        {
            // The event fires first. The command then runs with the item's view only when
            // CanExecute for that view returns true; a null command is skipped.
            ItemSelected?.Invoke(this, new ItemTappedEventArgs(ItemsSource, item));
            if (SelectedCommand?.CanExecute(view) == true)
                SelectedCommand.Execute(view);
        }
    }
}
