/*
 * Each factory returns a new view that gets its content only through string-path bindings to
 * properties of the item it is shown for, such as Title, Url, Name and DisplayName. A renamed item
 * property therefore leaves that field empty instead of failing to compile. The video card comes
 * wrapped in a ViewCell, the form a list cell needs, while the guide row and the part widget come
 * back as plain views.
 */
using Obroria.Controls;
using Xamarin.Forms;

namespace Obroria.Views
{
    /// <summary>
    /// The item views the maintenance pages build in code: a support video card, a user guide row
    /// and a replacement part, each bound to its item.
    /// </summary>
    internal static class MaintenanceItemTemplates
    {
        public static object CreateSupportVideoItem()
        {
            var card = new VideoCardContent { AutomationId = "VideoCardContent" };
            card.SetBinding(VideoCardContent.TitleProperty, "Title");
            card.SetBinding(VideoCardContent.VideoImageUrlProperty, "Thumbnail");
            card.SetBinding(VideoCardContent.VideoUrlProperty, "Url");
            card.SetBinding(VideoCardContent.WebViewHtmlProperty, "Html");
            card.SetBinding(VideoCardContent.WebViewJavascriptProperty, "Javascript");
            return new ViewCell { View = card };
        }

        public static object CreateUserGuideItem()
        {
            var tap = new TapGestureRecognizer();
            tap.SetBinding(TapGestureRecognizer.CommandProperty, "SelectUserGuideCommand");
            // Both bindings resolve against the row's item, so the item itself must expose
            // SelectUserGuideCommand; the "." path passes the whole tapped item as the command
            // parameter.
            tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
            var icon = new Image { Margin = new Thickness(0, 0, 15, 0) };
            icon.SetBinding(Image.SourceProperty, "ImageSource");
            // With no running application the style is null and the label keeps its default look.
            // If the application exists but lacks the key, the resource indexer throws.
            var name = new Label { VerticalOptions = LayoutOptions.Center, Style = Application.Current?.Resources["Text_Subhead_Regular"] as Style };
            name.SetBinding(Label.TextProperty, "Name");
            var frame = new Frame
            {
                Padding = new Thickness(20, 15),
                BackgroundColor = Color.White,
                HasShadow = false,
                MinimumHeightRequest = 35,
                Content = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Children = { icon, name, new Image { HorizontalOptions = LayoutOptions.EndAndExpand, Source = "icon_cyan_button_disclosure_arrow" } }
                }
            };
            frame.GestureRecognizers.Add(tap);
            return frame;
        }

        public static object CreateConsumableWidget()
        {
            var widget = new ConsumableWidget { Icon = "icon_cyan_button_disclosure_arrow" };
            widget.SetBinding(ConsumableWidget.UrlProperty, "ObroriaURL");
            widget.SetBinding(ConsumableWidget.ImageProperty, "Image");
            widget.SetBinding(ConsumableWidget.NameProperty, "DisplayName");
            // The automation id follows the display name, so UI tests can find each part widget by
            // its visible name.
            widget.SetBinding(Element.AutomationIdProperty, "DisplayName");
            return widget;
        }
    }
}
