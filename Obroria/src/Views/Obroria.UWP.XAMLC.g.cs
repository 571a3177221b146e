using Obroria.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Obroria.Views
{
    public partial class ProductControlHistoryView : Obroria.Ui.ObroriaContentView<Obroria.ViewModels.ProductControlHistoryViewModel>
    {
        private object CreateHistoryDayView()
        {
            var dayLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Vertical
            };
            var nameScope = new NameScope();
            NameScope.SetNameScope(dayLayout, nameScope);

            var expandGesture = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            expandGesture.SetBinding(TapGestureRecognizer.CommandProperty, "ExpandCommand");
            dayLayout.GestureRecognizers.Add(expandGesture);

            var header = new StackLayout
            {
                Padding = new Thickness(20, 18, 20, 0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Horizontal
            };

            var dateLabel = new Label
            {
                HorizontalOptions = LayoutOptions.Start,
                Style = GetStyle("Callout_White")
            };
            dateLabel.SetBinding(Label.TextProperty, "Date");
            header.Children.Add(dateLabel);

            var runTimeLabel = new Label
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Style = GetStyle("Text_Subhead_Inactive")
            };
            runTimeLabel.SetBinding(Label.TextProperty, "RunTimeLabel");
            header.Children.Add(runTimeLabel);

            dayLayout.Children.Add(header);

            var commandsGridListView = new GridViewList();
            ((INameScope)nameScope).RegisterName("CommandsGridListView", commandsGridListView);
            if (commandsGridListView.StyleId == null)
                commandsGridListView.StyleId = "CommandsGridListView";
            commandsGridListView.Margin = new Thickness(0, 22, 0, 14);
            commandsGridListView.AutomationId = "CommandsGridListView";
            commandsGridListView.HorizontalOptions = LayoutOptions.FillAndExpand;
            commandsGridListView.SetBinding(VisualElement.IsVisibleProperty, "Expanded");
            commandsGridListView.SetBinding(GridViewList.ItemsSourceProperty, "Commands");
            commandsGridListView.SetValue(Grid.RowSpacingProperty, 20d);
            commandsGridListView.SetValue(GridViewList.StrideProperty, 1);
            commandsGridListView.VerticalOptions = LayoutOptions.Fill;
            commandsGridListView.SetValue(GridViewList.ItemTemplateProperty, new DataTemplate(CreateCommandItemView));
            dayLayout.Children.Add(commandsGridListView);

            var separator = new BoxView
            {
                Margin = new Thickness(0, 12, 0, 0),
                BackgroundColor = Color.Black,
                HeightRequest = 1,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            dayLayout.Children.Add(separator);

            return dayLayout;
        }

        private object CreateCommandItemView()
        {
            var itemLayout = new StackLayout
            {
                BackgroundColor = Color.Transparent,
                Orientation = StackOrientation.Horizontal
            };

            var iconLayout = new AbsoluteLayout();

            var iconFrame = new Frame
            {
                Margin = new Thickness(-13, 0, 0, 0),
                BackgroundColor = ObroriaColor.DropdownBackColor,
                CornerRadius = 12f,
                HasShadow = false
            };
            AbsoluteLayout.SetLayoutBounds(iconFrame, new Rectangle(0, 0, 49, 24));
            iconLayout.Children.Add(iconFrame);

            var icon = new Image();
            AbsoluteLayout.SetLayoutBounds(icon, new Rectangle(24, 5, 14, 12));
            icon.SetBinding(Image.SourceProperty, "Icon");
            iconLayout.Children.Add(icon);

            itemLayout.Children.Add(iconLayout);

            var textGrid = new Grid { Margin = new Thickness(21, 0, 12, 0) };
            textGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(80) });
            textGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            var timeLabel = new Label
            {
                Style = GetStyle("Text_Subhead_White"),
                VerticalTextAlignment = TextAlignment.Center
            };
            Grid.SetColumn(timeLabel, 0);
            timeLabel.SetBinding(Label.TextProperty, "TimeExecuted");
            textGrid.Children.Add(timeLabel);

            var descriptionLabel = new Label
            {
                Style = GetStyle("Text_Subhead_Regular_White"),
                VerticalTextAlignment = TextAlignment.Center
            };
            Grid.SetColumn(descriptionLabel, 1);
            descriptionLabel.SetBinding(Label.TextProperty, "Description");
            textGrid.Children.Add(descriptionLabel);

            itemLayout.Children.Add(textGrid);

            var infoImage = new Image
            {
                Margin = new Thickness(15, 0, 0, 0),
                Source = "icon_info_cyan"
            };
            infoImage.SetBinding(VisualElement.IsVisibleProperty, "IsInformationVisible");
            var infoGesture = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            infoGesture.SetBinding(TapGestureRecognizer.CommandProperty, "InfoCommand");
            infoImage.GestureRecognizers.Add(infoGesture);
            itemLayout.Children.Add(infoImage);

            return itemLayout;
        }

        private Style GetStyle(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return (Style)value;
            return (Style)Application.Current.Resources[key];
        }
    }
}
