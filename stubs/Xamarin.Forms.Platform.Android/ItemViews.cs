// Stand-in for Xamarin.Forms.Platform.Android's item renderers (ListViewRenderer, CollectionViewRenderer,
// CarouselViewRenderer and their adapters), without drawing or scrolling: each item control on a page that is shown
// gets its item views made from its ItemTemplate (or template selector) with the item as BindingContext, kept in step
// with its ItemsSource. A ListView has a cell per item (its TemplatedItems), a CollectionView a view per item, a
// CarouselView the view of the item at its Position, with Position and CurrentItem kept in step. A tap on a row or an
// item view reaches its control as the adapter's click does: ItemTapped and SelectedItem.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using Android.OS;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.Android
{
    public static class ItemViews
    {
        static readonly ConditionalWeakTable<Element, object> Renderers = new ConditionalWeakTable<Element, object>();

        /// <summary>A tap of the user's finger on a row of a ListView, or on an item view of a CollectionView or
        /// CarouselView (or on a part of one that takes no touch of its own), as the control's adapter takes it.</summary>
        public static void Tap(Element element)
        {
            for (var e = element; e != null; e = e.Parent)
            {
                if (e is Cell cell && e.Parent is ListView listView)
                {
                    if (cell.IsEnabled)
                        listView.NotifyRowTapped(listView.TemplatedItems.IndexOf(cell), cell);
                    return;
                }
                if (e.Parent is SelectableItemsView itemsView && ((IElementController)itemsView).LogicalChildren.Contains(e))
                {
                    var item = e.BindingContext;
                    if (itemsView.SelectionMode == SelectionMode.Single)
                        itemsView.SelectedItem = item;
                    else if (itemsView.SelectionMode == SelectionMode.Multiple && !itemsView.SelectedItems.Remove(item))
                        itemsView.SelectedItems.Add(item);
                    return;
                }
            }
            throw new InvalidOperationException($"{element} is in no row or item view of a shown list");
        }

        /// <summary>The rows a shown ListView's renderer made (a ListView's cells are not among its logical children).</summary>
        public static IReadOnlyList<Cell> Rows(ListView listView)
            => Renderers.TryGetValue(listView, out var renderer) ? ((ListRenderer)renderer).Rows.ToList() : new List<Cell>();

        /// <summary>Gives each item control in the tree its renderer.</summary>
        internal static void AttachTree(Element root)
        {
            Attach(root);
            foreach (var child in ((IElementController)root).LogicalChildren.ToList())
                AttachTree(child);
        }

        internal static void Attach(Element element)
        {
            if (!(element is ListView || element is ItemsView) || Renderers.TryGetValue(element, out _))
                return;
            Renderers.Add(element, element is ListView listView ? new ListRenderer(listView)
                : element is CarouselView carousel ? new CarouselRenderer(carousel)
                : (object)new CollectionRenderer((ItemsView)element));
        }

        // As the adapters are told: on the UI thread.
        static void OnUi(Action action)
        {
            if (Looper.MainLooper.IsCurrentThread)
                action();
            else
                Looper.MainLooper.Post(action);
        }

        // The view an item template makes for the item; with no template, Android shows the item's text.
        static View Create(DataTemplate template, object item, BindableObject container)
            => template?.SelectDataTemplate(item, container).CreateContent() as View ?? new Label { Text = item?.ToString() };

        /// <summary>The items of an ItemsSource, and the changes to it, followed.</summary>
        abstract class ItemsRenderer
        {
            INotifyCollectionChanged observed;

            protected void Follow(IEnumerable source)
            {
                if (observed != null)
                    observed.CollectionChanged -= OnCollectionChanged;
                observed = source as INotifyCollectionChanged;
                if (observed != null)
                    observed.CollectionChanged += OnCollectionChanged;
            }

            void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) => OnUi(Update);

            protected static List<object> Items(IEnumerable source) => source?.Cast<object>().ToList() ?? new List<object>();

            protected abstract void Update();
        }

        // The ListView's own TemplatedItems make a cell per item and follow its ItemsSource; the renderer asks for each.
        sealed class ListRenderer
        {
            readonly ListView listView;
            public readonly List<Cell> Rows = new List<Cell>();

            public ListRenderer(ListView listView)
            {
                this.listView = listView;
                ((INotifyCollectionChanged)listView.TemplatedItems).CollectionChanged += (s, e) => OnUi(Update);
                Update();
            }

            void Update()
            {
                var cells = listView.TemplatedItems;
                Rows.Clear();
                for (var i = 0; i < cells.Count; i++)
                {
                    Rows.Add(cells[i]);
                    AttachTree(cells[i]);
                }
            }
        }

        sealed class CollectionRenderer : ItemsRenderer
        {
            readonly ItemsView itemsView;
            readonly List<View> views = new List<View>();

            public CollectionRenderer(ItemsView itemsView)
            {
                this.itemsView = itemsView;
                itemsView.PropertyChanged += OnPropertyChanged;
                Follow(itemsView.ItemsSource);
                Update();
            }

            void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
            {
                if (e.PropertyName == ItemsView.ItemsSourceProperty.PropertyName)
                    Follow(itemsView.ItemsSource);
                if (e.PropertyName == ItemsView.ItemsSourceProperty.PropertyName || e.PropertyName == ItemsView.ItemTemplateProperty.PropertyName)
                    OnUi(Update);
            }

            protected override void Update()
            {
                foreach (var view in views)
                    itemsView.RemoveLogicalChild(view);
                views.Clear();
                foreach (var item in Items(itemsView.ItemsSource))
                {
                    var view = Create(itemsView.ItemTemplate, item, itemsView);
                    view.BindingContext = item;
                    itemsView.AddLogicalChild(view);
                    views.Add(view);
                    AttachTree(view);
                }
            }
        }

        // One item on screen: the one at Position. A view whose template the next item shares is bound to it anew.
        sealed class CarouselRenderer : ItemsRenderer
        {
            readonly CarouselView carousel;
            View view;
            DataTemplate template;
            bool byItem = true, syncing;

            public CarouselRenderer(CarouselView carousel)
            {
                this.carousel = carousel;
                carousel.PropertyChanged += OnPropertyChanged;
                Follow(carousel.ItemsSource);
                Update();
            }

            void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
            {
                if (e.PropertyName == ItemsView.ItemsSourceProperty.PropertyName)
                    Follow(carousel.ItemsSource);
                if (e.PropertyName == CarouselView.PositionProperty.PropertyName)
                    Sync(false);
                else if (e.PropertyName == CarouselView.CurrentItemProperty.PropertyName || e.PropertyName == ItemsView.ItemsSourceProperty.PropertyName)
                    Sync(true);
                else if (e.PropertyName == ItemsView.ItemTemplateProperty.PropertyName)
                {
                    template = null;
                    Sync(true);
                }
            }

            void Sync(bool fromItem)
            {
                byItem = fromItem;
                OnUi(Update);
            }

            // The current item wins where it is among the items, else the position, within the items.
            protected override void Update()
            {
                if (syncing)
                    return;
                syncing = true;
                try
                {
                    var items = Items(carousel.ItemsSource);
                    var index = byItem && carousel.CurrentItem != null && items.Contains(carousel.CurrentItem) ? items.IndexOf(carousel.CurrentItem) : carousel.Position;
                    index = Math.Max(0, Math.Min(index, items.Count - 1));
                    var item = items.Count == 0 ? null : items[index];
                    var controller = (IElementController)carousel;
                    if (items.Count > 0 && carousel.Position != index)
                        controller.SetValueFromRenderer(CarouselView.PositionProperty, index);
                    if (carousel.CurrentItem != item)
                        controller.SetValueFromRenderer(CarouselView.CurrentItemProperty, item);
                    Show(item, items.Count > 0);
                }
                finally
                {
                    syncing = false;
                    byItem = true;
                }
            }

            void Show(object item, bool any)
            {
                if (view != null && any && view.BindingContext == item && ((IElementController)carousel).LogicalChildren.Contains(view))
                    return;
                if (view != null)
                    carousel.RemoveLogicalChild(view);
                if (!any)
                    return;
                var next = carousel.ItemTemplate?.SelectDataTemplate(item, carousel);
                if (view == null || next != template)
                {
                    view = Create(carousel.ItemTemplate, item, carousel);
                    template = next;
                }
                view.BindingContext = item;
                carousel.AddLogicalChild(view);
                AttachTree(view);
            }
        }
    }
}
