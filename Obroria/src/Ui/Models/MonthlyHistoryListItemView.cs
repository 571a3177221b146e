/*
 * Builds a history month row in code. A tappable header bound to Month and ExpandCommand sits
 * above a GridViewList of days bound to CleanDates, which shows only while Expanded. The
 * parameterless constructor uses CreateDay for each day's row, and another template can be passed
 * instead. Every binding is by property name against the binding context, a ProductHistoryMonth
 * for the row and a ProductHistoryDay for each day.
 */
using Obroria.Controls;
using Xamarin.Forms;

namespace Obroria.Ui.Models
{
    /// <summary>
    /// The row of a ProductHistoryMonth: the month header, which expands or collapses the list of
    /// its days (by default a tap on a day opens its detail).
    /// </summary>
    public class MonthlyHistoryListItemView : ContentView
    {
        public MonthlyHistoryListItemView() : this(new DataTemplate(CreateDay))
        {
        }

        public MonthlyHistoryListItemView(DataTemplate dayTemplate)
        {
            var month = new Label { Style = Find("Callout_White") };
            month.SetBinding(Label.TextProperty, nameof(ProductHistoryMonth.Month));
            var header = new StackLayout { Padding = new Thickness(20, 8), BackgroundColor = ObroriaColor.HistoryListHeaderColor, Children = { month } };
            var expand = new TapGestureRecognizer();
            // The header tap runs the month's ExpandCommand, which flips Expanded.
            expand.SetBinding(TapGestureRecognizer.CommandProperty, nameof(ProductHistoryMonth.ExpandCommand));
            header.GestureRecognizers.Add(expand);

            var days = new GridViewList { RowSpacing = 0, ItemTemplate = dayTemplate };
            // Visibility follows Expanded, which ProductHistoryMonth announces through change
            // notifications, so the list shows or hides as the header is tapped.
            days.SetBinding(IsVisibleProperty, nameof(ProductHistoryMonth.Expanded));
            days.SetBinding(GridViewList.ItemsSourceProperty, nameof(ProductHistoryMonth.CleanDates));
            Content = new StackLayout { Spacing = 0, Children = { header, days } };
        }

        /// <summary>
        /// With no running Application or no such resource key this returns null, and the label
        /// keeps its default style.
        /// </summary>
        static Style Find(string key) => Application.Current != null && Application.Current.Resources.TryGetValue(key, out var value) ? value as Style : null;

        static object CreateDay()
        {
            var date = new Label { Style = Find("Callout_White") };
            date.SetBinding(Label.TextProperty, nameof(ProductHistoryDay.Date));
            var runTime = new Label { Style = Find("Text_Subhead_Inactive"), HorizontalOptions = LayoutOptions.EndAndExpand };
            runTime.SetBinding(Label.TextProperty, nameof(ProductHistoryDay.RunTimeLabel));
            // The date sits on the left, and EndAndExpand pushes the run time label to the right
            // end.
            var row = new StackLayout { Orientation = StackOrientation.Horizontal, Padding = new Thickness(20, 14, 20, 18), Children = { date, runTime } };
            var tap = new TapGestureRecognizer();
            // A tap on a day runs that day's DetailedHistoryCommand.
            tap.SetBinding(TapGestureRecognizer.CommandProperty, nameof(ProductHistoryDay.DetailedHistoryCommand));
            row.GestureRecognizers.Add(tap);
            return row;
        }
    }
}
