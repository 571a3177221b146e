/*
 * Builds, in code, the row template for one day of mapping history, and looks up the styles it
 * uses. Each row binds to a ProductHistoryDay: a tap runs its detailed-history command, the date
 * sits on the left, and the run-time text with an arrow is pushed to the right edge. Styles are
 * looked up in the view's own resources first, then in the application's.
 */
using Obroria.Controls;
using Obroria.Ui.Models;
using Xamarin.Forms;

namespace Obroria.Ui.ProductControlV2.Products.Mapping
{
    public partial class MappingHistoryView : ObroriaContentView<MappingHistoryViewModel>, IProductControllerPage
    {
        private DataTemplate CreateHistoryDayTemplate()
        {
            // The factory runs once for each item shown, so every row gets its own layouts,
            // gesture and labels, and their bindings resolve against that item.
            return new DataTemplate(() =>
            {
                var dayLayout = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Orientation = StackOrientation.Vertical,
                    VerticalOptions = LayoutOptions.Center
                };

                var tapGesture = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
                tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, nameof(ProductHistoryDay.DetailedHistoryCommand));
                // The tap gesture sits on the outer layout, so the whole row, padding included,
                // responds to a tap.
                dayLayout.GestureRecognizers.Add(tapGesture);

                var rowLayout = new StackLayout
                {
                    Padding = new Thickness(20, 14, 20, 18),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Orientation = StackOrientation.Horizontal
                };

                var dateLabel = new Label
                {
                    HorizontalOptions = LayoutOptions.Start,
                    Style = FindStyle("Callout_White")
                };
                dateLabel.SetBinding(Label.TextProperty, nameof(ProductHistoryDay.Date));
                rowLayout.Children.Add(dateLabel);

                // EndAndExpand takes the row's spare width, which pushes the run time and arrow to
                // the right edge.
                var runTimeLayout = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    Orientation = StackOrientation.Horizontal
                };

                var runTimeLabel = new Label
                {
                    Style = FindStyle("Text_Subhead_Inactive"),
                    Padding = new Thickness(0, 0, 4, 0)
                };
                runTimeLabel.SetBinding(Label.TextProperty, nameof(ProductHistoryDay.RunTimeLabel));
                runTimeLayout.Children.Add(runTimeLabel);

                // RotationY of 180 mirrors the back icon so that it points forward.
                var arrowImage = new TintableImage
                {
                    Source = "icon_navigation_back",
                    RotationY = 180,
                    HeightRequest = 14,
                    TintColor = ObroriaColor.Cyan
                };
                runTimeLayout.Children.Add(arrowImage);

                rowLayout.Children.Add(runTimeLayout);
                dayLayout.Children.Add(rowLayout);

                return dayLayout;
            });
        }

        /// <summary>
        /// If the key is in neither dictionary, or the value found is not a Style, this returns
        /// null and the label is given no explicit style.
        /// </summary>
        private Style FindStyle(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var localValue))
            {
                return localValue as Style;
            }

            // A key found in the view's resources wins over the same key at application level.
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out var appValue))
            {
                return appValue as Style;
            }

            return null;
        }
    }
}
