/*
 * Shows a menu page whose items, styles and product list are driven by the view model passed to
 * the constructor. While the page is active it binds styles, commands, visibility and the product
 * list, then subscribes to the name and product observables. All of these are registered on the
 * activation disposable, so they end when the page deactivates. The list's selection handler is
 * attached separately, on each appearance, and detached on disappearance.
 */
using System;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Obroria.Internationalization;
using ReactiveUI;
using ReactiveUI.XamForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obroria.Ui.Hamburger
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MenuPage : ObroriaContentPage<MenuPageViewModel>
    {
        public MenuPage(MenuPageViewModel viewModel)
        {
            InitializeComponent();
            // Assigned before activation so every binding below has a view model to read from.
            ViewModel = viewModel;

            // Anything added to this disposable is released when the page deactivates, so the
            // bindings never outlive the visible page.
            this.WhenActivated((CompositeDisposable disposable) =>
            {
                // Bind is two-way, so a style set on the view also flows back into the view model.
                this.Bind(ViewModel, ViewModel => ViewModel.MenuItemHomeStyle, View => View.MenuItemHome.Style).DisposeWith(disposable);
                this.Bind(ViewModel, ViewModel => ViewModel.MenuItemAccountStyle, View => View.MenuItemAccount.Style).DisposeWith(disposable);
                this.Bind(ViewModel, ViewModel => ViewModel.MenuItemSupportStyle, View => View.MenuItemSupport.Style).DisposeWith(disposable);
                this.Bind(ViewModel, ViewModel => ViewModel.MenuItemShopStyle, View => View.MenuItemShop.Style).DisposeWith(disposable);

                this.BindCommand(ViewModel, ViewModel => ViewModel.OpenHomeScreenCommand, View => View.MenuItemHome).DisposeWith(disposable);
                this.BindCommand(ViewModel, ViewModel => ViewModel.OpenAccountScreenCommand, View => View.MenuItemAccount).DisposeWith(disposable);
                this.BindCommand(ViewModel, ViewModel => ViewModel.OpenSupportScreenCommand, View => View.MenuItemSupport).DisposeWith(disposable);
                this.BindCommand(ViewModel, ViewModel => ViewModel.ShopPopOutCommand, View => View.MenuItemShop).DisposeWith(disposable);
                this.OneWayBind(viewModel, ViewModel => ViewModel.ShowShopIconContainer, view => view.ShopItemContainer.IsVisible).DisposeWith(disposable);
                this.BindCommand(ViewModel, vm => vm.AddProductCommand, v => v.AddProductButton).DisposeWith(disposable);

                this.OneWayBind(ViewModel, vm => vm.Robots, view => view.RobotScroll.ItemsSource).DisposeWith(disposable); 

                // Pushes each emitted first name into the greeting label text.
                ViewModel.FirstNameObservable.BindTo(this, view => view.GreetingsLabel.Text).DisposeWith(disposable);
                // An empty subscription keeps the sequence subscribed while active without
                // handling its values.
                ViewModel.RobotsObservable.Subscribe().DisposeWith(disposable);
                ViewModel.FirstNameObservable.Subscribe().DisposeWith(disposable);
            });
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Paired with the removal in OnDisappearing so repeated appearances never stack
            // handlers; removal only works if ViewModel is the same instance.
            RobotScroll.ItemSelected += ViewModel.OnProductEvent;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            RobotScroll.ItemSelected -= ViewModel.OnProductEvent;
        }
    }
}
