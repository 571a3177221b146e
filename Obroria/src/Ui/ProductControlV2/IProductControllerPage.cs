using System.Reactive.Disposables;

namespace Obroria.Ui.ProductControlV2
{
    /// <summary>
    /// A carousel page registered with the product controller.
    /// </summary>
    public interface IProductControllerPage
    {
        ProductControlPages GetProductControlPageType();

        void OnItemSelectStatusChangedInCarousel(bool isSelected);

        void OnNewProductControlPageDisposable(CompositeDisposable disposable);
    }

    /// <summary>
    /// A registered page that also follows the product control page's appearing and disappearing.
    /// </summary>
    public interface ILifecycleProductControllerPage
    {
        void OnAppearing();

        void OnDisappearing();
    }
}
