using System.Collections;
using System.Collections.Specialized;
using Xamarin.Forms;

namespace Obroria.Controls
{
    /// <summary>
    /// Builds one view per item of an items source from a DataTemplate (or a DataTemplateSelector),
    /// for the templated layouts in this folder.
    /// </summary>
    internal static class ItemViews
    {
        public static View Create(DataTemplate template, object item, BindableObject container)
        {
            if (template is DataTemplateSelector selector)
                template = selector.SelectTemplate(item, container);

            var content = template?.CreateContent();
            var view = content is ViewCell cell ? cell.View : content as View ?? new Label { Text = item?.ToString() };
            view.BindingContext = item;
            return view;
        }

        /// <summary>
        /// Calls rebuild now and whenever the collection reports a change, until the source is replaced.
        /// </summary>
        public static void Track(object oldSource, object newSource, NotifyCollectionChangedEventHandler handler)
        {
            if (oldSource is INotifyCollectionChanged oldCollection)
                oldCollection.CollectionChanged -= handler;
            if (newSource is INotifyCollectionChanged newCollection)
                newCollection.CollectionChanged += handler;
            handler(newSource, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }
    }
}
