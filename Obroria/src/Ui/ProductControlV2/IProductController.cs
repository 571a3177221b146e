using System.Reactive.Disposables;

namespace Obroria.Ui.ProductControlV2
{
    /// <summary>
    /// Ties the pages of one product's control carousel together: the thing they show, the
    /// subscriptions they share and which page is selected.
    /// </summary>
    public interface IProductController
    {
        string thingName { get; set; }

        CompositeDisposable Disposable { get; set; }

        void RegisterPage(IProductControllerPage page);

        void ClearPageRegistrations();

        void OnNewProductControlPageDisposable(CompositeDisposable disposable);

        void UpdateCarouselIsSelectedPageStatus(ProductControlPages pageType);

        void OnAppearing();

        void OnDisappearing();
    }
}
