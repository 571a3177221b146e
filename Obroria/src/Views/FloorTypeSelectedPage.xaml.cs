/*
 * Shows one floor type's details by binding a view model's card title, images, icons, consumables
 * list, how-to carousel and description onto the page's named controls. The bindings exist only
 * while the page is activated.
 */
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Obroria.Controls;
using Obroria.Ui.Models;
using Obroria.ViewModels;
using ReactiveUI;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obroria.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FloorTypeSelectedPage : Ui.ReactiveObroriaContentPage<FloorTypeSelectedPageViewModel>
    {
        public FloorTypeSelectedPage(FloorTypeSelectedPageViewModel viewModel)
        {
            // This must run first because it creates the named XAML controls that the bindings
            // below target.
            InitializeComponent();

            ViewModel = viewModel;

            // Bindings are created on every activation and disposed on deactivation, so none
            // outlive the page's active period.
            this.WhenActivated(disposable =>
            {
                this.OneWayBind(viewModel, x => x.FloorTypeCard.CardTitle, x => x.FloorTypeTitle.Text)
                    .DisposeWith(disposable);
                    
                // The view model holds image paths as strings, and each one is turned into a
                // file-based ImageSource here.
                this.OneWayBind(ViewModel, x => x.FloorTypeCard.CardImageSource, x => x.FloorTypeImage.Source,
                        imageSourceString => ImageSource.FromFile(imageSourceString))
                    .DisposeWith(disposable);

                this.OneWayBind(ViewModel, x => x.FloorTypeCard.CardIconImageSource, x => x.IconImage.Source,
                        imageSourceString => ImageSource.FromFile(imageSourceString))
                    .DisposeWith(disposable);
                    
                this.OneWayBind(ViewModel, x => x.FloorTypeCard.CardIconImageSource2, x => x.IconImage2.Source,
                        imageSourceString => ImageSource.FromFile(imageSourceString))
                    .DisposeWith(disposable);

                // The second icon is visible only while HasTwoIcons is true, even though its
                // source is always bound.
                this.OneWayBind(ViewModel, x => x.FloorTypeCard.HasTwoIcons, x => x.IconImage2.IsVisible)
                    .DisposeWith(disposable);
                
                this.OneWayBind(ViewModel, x => x.ConsumableProductEcommerceList, x => x.ConsumablesList.ItemsSource)
                    .DisposeWith(disposable);
                
                this.OneWayBind(ViewModel, x => x.HowToCardsCoverFlowSource, x => x.HowToCarouselView.ItemsSource)
                    .DisposeWith(disposable);

                this.OneWayBind(ViewModel, x => x.Description, x => x.Description.Text)
                    .DisposeWith(disposable);
            });
        }
    }
}
