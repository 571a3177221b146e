/*
 * Sets up item templates for three guide lists: maintenance consumables, video guides and manual
 * guides. Each DataTemplate builds a fresh control for every item and binds its properties by name
 * to that item, which Xamarin.Forms makes the control's binding context. The item types must
 * therefore expose the bound property names. In manual guide rows, taps run a command looked up by
 * name on the row's binding context, with the row's item as the parameter.
 */
using Obroria.Analytics.Events;
using Obroria.Ui;
using Obroria.Ui.EventDetails;
using Obroria.ViewModels;
using Obroria.Analytics;
using Obroria.Ui.Edit;
using Obroria.Internationalization;
using UserGuide = Obroria.Ui.Edit.UserGuide;
using AutoMapper;
using Obroria.Controls;
using Obroria.Service.Configuration;
using Obroria.Service.Configuration.Data;
using Obroria.Service.Mqtt;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obroria.Views
{
    public partial class ProductControlMaintenanceView : ObroriaContentView<ProductControlMaintenanceViewModel>
    {
        protected override void BindView()
        {

            // Each consumable widget shows the item's URL, image and display name.
            MaintenanceWidgetList.ItemTemplate = new DataTemplate(() =>
            {
                ConsumableWidget widget = new ConsumableWidget();
                widget.SetBinding(ConsumableWidget.UrlProperty, new Binding("ObroriaURL"));
                widget.SetBinding(ConsumableWidget.ImageProperty, new Binding("Image"));
                widget.SetBinding(ConsumableWidget.NameProperty, new Binding("DisplayName"));
                // SetValue rather than SetBinding, so every widget gets the same fixed disclosure
                // arrow whatever the item holds.
                widget.SetValue(ConsumableWidget.IconProperty, "icon_cyan_button_disclosure_arrow");
                // The AutomationId equals the display name, so each widget's id varies with its
                // item.
                widget.SetBinding(AutomationIdProperty, new Binding("DisplayName"));             
                return widget;

            });

            // The video card is wrapped in a ViewCell, while the other two templates return their
            // views directly. Its embedded web view gets the item's Html and Javascript strings.
            VideoGuideList.ItemTemplate = new DataTemplate(() =>
            {
                VideoCardContent content = new VideoCardContent();
                content.SetBinding(VideoCardContent.VideoUrlProperty, new Binding("Url"));
                content.SetBinding(VideoCardContent.TitleProperty, new Binding("Title"));
                content.SetBinding(VideoCardContent.VideoImageUrlProperty, new Binding("Thumbnail"));
                content.SetBinding(VideoCardContent.WebViewHtmlProperty, new Binding("Html"));
                content.SetBinding(VideoCardContent.WebViewJavascriptProperty, new Binding("Javascript"));
                ViewCell cell = new ViewCell
                {
                    View = content
                };

                return cell;
            });

            ManualGuideList.ItemTemplate = new DataTemplate(() =>
            {
              
                    // A flat white frame padded 20 horizontally and 15 vertically holds one manual
                    // guide row.
                    Frame frame = new Frame()
                {
                    HasShadow = false,
                    MinimumHeightRequest = 35,
                    BackgroundColor = Color.White,
                    
                    Padding = new Thickness(20, 15)
                };
                  
                    TapGestureRecognizer gesture = new TapGestureRecognizer
                    {
                        NumberOfTapsRequired = 1
                    };

                    // The path is only the command's name, so it resolves against the row's
                    // binding context, not against the view model instance.
                    gesture.SetBinding(TapGestureRecognizer.CommandProperty, new Binding(nameof(ViewModel.SelectUserGuideCommand)));
                    // The path "." binds the whole item, so the command receives the selected
                    // guide object itself.
                    gesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                    
                   frame.GestureRecognizers.Add(gesture);

                    // Every row gets the same AutomationId, "UserGuide".
                    StackLayout stackLayout = new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        AutomationId = "UserGuide"
                    };

                    Image manualGuideImage = new Image
                        {
                            Margin = new Thickness(0,0,15,0)
                            
                        };

                        manualGuideImage.SetBinding(Image.SourceProperty, new Binding("ImageSource"));
                        
           
                        stackLayout.Children.Add(manualGuideImage);

                    Label manualName = new Label
                    {
                        Style = ResourceDictionaryHelper.GetStyle("Text_Subhead_Regular")
                    };
                    manualName.SetBinding(Label.TextProperty, new Binding("Name"));
                    // Centering keeps the name level with the image and arrow in the horizontal
                    // row.
                    manualName.VerticalOptions = LayoutOptions.Center;
                    stackLayout.Children.Add(manualName);

                    Image arrowImage = new Image();
                        arrowImage.Source =
                            ImageSource.FromFile("icon_cyan_button_disclosure_arrow");
                        // EndAndExpand takes the leftover width, pushing the arrow to the row's
                        // right edge.
                        arrowImage.HorizontalOptions = LayoutOptions.EndAndExpand;
                        stackLayout.Children.Add(arrowImage);
                    
                    // The image, name and arrow are all added before the layout becomes the
                    // frame's content.
                    frame.Content = stackLayout;
                

                    return frame;
            });
            
        }
    }
}
