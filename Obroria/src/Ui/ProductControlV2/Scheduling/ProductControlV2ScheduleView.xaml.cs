/*
 * Binds one shared schedule view model, taken from the app's registered instances, to the schedule
 * list, conflict banner and add button. Every binding and subscription is added to a
 * CompositeDisposable owned by the product controller, so they end when the controller disposes
 * it. When the controller hands over a new disposable, the same view model is bound again into it.
 * Row taps and switch toggles are forwarded to the view model's commands.
 */
using System;
using System.Reactive.Disposables;
using ReactiveUI;
using ReactiveUI.XamForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Obroria.RobotCore.Models;
using Obroria.Ui.ProductControlV2.Scheduling;
using System.Reactive;

namespace Obroria.Ui.ProductControlV2.Scheduling
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProductControlV2ScheduleView :
        ObroriaContentView<ProductControlV2ScheduleViewModel>, IProductControllerPage
    {
        /// <summary>
        /// Keeps the shared view model so ViewModel can be restored from it when the tab is
        /// reselected or an event fires while ViewModel is null.
        /// </summary>
        private ProductControlV2ScheduleViewModel V2ScheduleViewModel;
        
        public ProductControlV2ScheduleView()
        {
            InitializeComponent();

            var app = (App)Application.Current;

            // Setup the view as a singleton instance.  The bindings below
            // will be referring so the view model doesn't change on each
            // ontabselected call.
            ViewModel = app.GetRegisteredInstance<ProductControlV2ScheduleViewModel>();
            V2ScheduleViewModel = ViewModel;

            // Get product controller to handle disposing 
            var productController = app.GetRegisteredInstance<IProductController>();

            var disposable = productController.Disposable;
            // Registering the page lets the controller call the page type and disposable callbacks
            // below.
            productController.RegisterPage(this);
            BindData(disposable);
        }

        private void BindData(CompositeDisposable disposable)
        {
            // Logs a trace when the composite is disposed, marking when these bindings are torn
            // down.
            Disposable.Create(() =>
            {
                StructuredLogging.StructuredLogger.Trace("Disposing of schedule view model",
                    StructuredLogging.StructuredLog.SLogProductFamily.Unknown,
                    StructuredLogging.StructuredLog.SLogSubComponent.Unknown,
                    StructuredLogging.StructuredLog.SLogCode.Unknown,
                    "");
            }).DisposeWith(disposable);

            // These subscriptions have no handler. They keep the view model's pipelines running
            // until the disposable is disposed.
            ViewModel.ConnectedDeviceObservable.Subscribe().DisposeWith(disposable);

            ViewModel.MapObservable.Subscribe().DisposeWith(disposable);

            this.Bind(ViewModel, vm => vm.ScheduleConflictIsVisible, v => v.ScheduleConflictStackLayout.IsVisible)
                .DisposeWith(disposable);

            this.OneWayBind(ViewModel, vm => vm.ScheduledCleanings,
                    v => v.ScheduleListView.ItemsSource)
                .DisposeWith(disposable);
            
            this.BindCommand(ViewModel,
                    vm => vm.AlertBannerCommand,
                    v => v.AlertBannerGesture)
                .DisposeWith(disposable);
            
            this.BindCommand(ViewModel,
                vm => vm.AddScheduleCommand,
                v => v.AddRobotButton);
        }

        public ProductControlPages GetProductControlPageType()
        {
            return ProductControlPages.mappingSchedule;
        }

        public void OnItemSelectStatusChangedInCarousel(bool isTabSelected)
        {

            // Only a selection restores the view model. Deselecting leaves the current bindings as
            // they are.
            if (V2ScheduleViewModel != null && isTabSelected)
            {
                ViewModel = V2ScheduleViewModel;
            }

        }

        public void OnNewProductControlPageDisposable(CompositeDisposable disposable)
        {
            // Bindings from the previous disposable are gone, so they are created again against
            // the new one.
            ViewModel = V2ScheduleViewModel;
            BindData(disposable);
        }

        private void Handle_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (e == null) return; // has been set to null, do not 'process' tapped event

            var value = e.Item as ProductSchedule;
            ViewModel = ViewModel ?? V2ScheduleViewModel;
            // Subscribing is what starts a ReactiveCommand's execution.
            ViewModel.EditScheduleCommand.Execute(value).Subscribe();
            ((ListView)sender).SelectedItem = null;
        }

        public void Handle_Toggled(object sender, ToggledEventArgs e)
        {
            if (e == null) return; // has been set to null, do not 'process' toggled event

            var sw = (Switch)sender;
            var b = sw.BindingContext;
            var scheduleItem = b as ProductSchedule;
            ViewModel = ViewModel ?? V2ScheduleViewModel;
            // The command runs only when the switch differs from the tracked state for that
            // schedule id. A toggle that already matches the tracked entry does nothing.
            if (b != null && ViewModel != null && sw.IsToggled != ViewModel.ToggleItemTrackingList[scheduleItem.Id])
                ViewModel.ScheduleToggledCommand.Execute(scheduleItem);
        }
    }
}
