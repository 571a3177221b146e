// Stand-in for Syncfusion.SfListView.XForms: a list that makes one view from ItemTemplate for each item
// of ItemsSource (through Forms' BindableLayout), each set apart by ItemSpacing.
using System.Collections;
using Xamarin.Forms;

namespace Syncfusion.ListView.XForms
{
    public class SfListView : StackLayout
    {
        /// <summary>Any enumerable; of type object so that a view model's list binds both ways.</summary>
        public object ItemsSource
        {
            get => BindableLayout.GetItemsSource(this);
            set => BindableLayout.SetItemsSource(this, value as IEnumerable);
        }

        public DataTemplate ItemTemplate
        {
            get => BindableLayout.GetItemTemplate(this);
            set => BindableLayout.SetItemTemplate(this, value);
        }

        public Thickness ItemSpacing { get; set; }

        public AutoFitMode AutoFitMode { get; set; }

        /// <summary>The background of a selected item; nothing is selected here.</summary>
        public Color SelectionBackgroundColor { get; set; }

        protected override void OnChildAdded(Element child)
        {
            base.OnChildAdded(child);
            if (child is View view)
                view.Margin = ItemSpacing;
        }
    }

    public enum AutoFitMode
    {
        None,
        DynamicHeight
    }
}
