/*
 * Binds this view to a view model taken from the application's registered instances. Every binding
 * and subscription is tied to a CompositeDisposable owned by the product controller. When the
 * controller supplies a new disposable, the same bindings are rebuilt on it and the view model is
 * refreshed.
 */
using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Obroria.Controls;
using Obroria.Controls.Touchable_Views;
using Obroria.Internationalization;
using Obroria.Ui;
using Obroria.Ui.ProductControlV2;
using Obroria.ViewModels;
using ReactiveUI;
using ReactiveUI.XamForms;
using StructuredLogging;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obroria.Views
{
    public partial class ProductControlCrosswaveX7View : ObroriaContentView<ProductControlCrosswaveX7ViewModel>, IProductControllerPage
    {ProductControlCrosswaveX7ViewModel crosswaveX7ViewModel;

        public ProductControlCrosswaveX7View()
        {
            InitializeComponent();
            var application = (App) Application.Current;

            ViewModel = application.GetRegisteredInstance<ProductControlCrosswaveX7ViewModel>();
            // Kept in a field so later calls can put the same instance back onto ViewModel before
            // rebinding or changing animation.
            crosswaveX7ViewModel = ViewModel;

            var productController = application.GetRegisteredInstance<IProductController>();
            var disposable = productController.Disposable;
            // Registration comes before binding, so the controller holds this page and can later
            // call OnNewProductControlPageDisposable with a fresh disposable.
            productController.RegisterPage(this);
            BindData(disposable);
        }

        private void BindData(CompositeDisposable disposable)
        {
            this.BindCommand(ViewModel, vm => vm.ShowFloorTypesCommand, v => v.FloorTypesGesture).DisposeWith(disposable);

            this.BindCommand(ViewModel, vm => vm.ShowCleanCycleCommand, v => v.CleanCycleGesture).DisposeWith(disposable);

            // Writes a trace entry when the disposable is disposed, marking teardown of this set
            // of bindings.
            Disposable.Create(() =>
            {
                StructuredLogger.Trace("Disposing of product control crosswave x7 view");
            }).DisposeWith(disposable);

            this.OneWayBind(ViewModel, vm => vm.CrosswaveBatteryIcon, v => v.CrosswaveBatteryIcon.Source).DisposeWith(disposable);
            this.OneWayBind(ViewModel, vm => vm.ConsumablesUsageList, v => v.ConsumablesUsageListGrid.ItemsSource).DisposeWith(disposable);
            this.OneWayBind(ViewModel, vm => vm.ErrorMessage, v => v.X7ErrorLabel.Text).DisposeWith(disposable);
            this.OneWayBind(ViewModel, vm => vm.ErrorBackgroundColor, v => v.ErrorMessageContainer.BackgroundColor).DisposeWith(disposable);
            this.BindCommand(ViewModel, vm => vm.ErrorTappedCommand, v => v.ErrorContainerTap).DisposeWith(disposable);

            // Subscribe with no handlers keeps these observables running only while the disposable
            // lives; any effect comes from the view model's own pipelines.
            ViewModel.ConsumableUsageObservable.Subscribe().DisposeWith(disposable);
            ViewModel.CurrentDeviceObservable.Subscribe().DisposeWith(disposable);
            ViewModel.LoadingSpinnerVisibleObservable.Subscribe().DisposeWith(disposable);
        }

        public void OnNewProductControlPageDisposable(CompositeDisposable disposable)
        {
            // ViewModel is reassigned from the field before BindData, so the new bindings target
            // the stored instance.
            ViewModel = crosswaveX7ViewModel;
            BindData(disposable);
            ViewModel.Refresh();
        }

        public void OnItemSelectStatusChangedInCarousel(bool isSelected)
        {
            if (crosswaveX7ViewModel != null)
            {
                // Animation follows carousel selection; nothing changes while the field is null.
                crosswaveX7ViewModel.ShouldAnimate = isSelected;
                ViewModel = crosswaveX7ViewModel;
            }
        }

        public ProductControlPages GetProductControlPageType()
        {
            return ProductControlPages.crosswavex7;
        }
    }
}
