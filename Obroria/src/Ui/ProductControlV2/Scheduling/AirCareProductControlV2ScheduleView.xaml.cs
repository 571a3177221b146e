/*
 * Shows a product's scheduled cleanings as one carousel page of the product controller. The
 * constructor resolves the view model and the IProductController from the app, registers this page
 * with the controller and binds into the controller's CompositeDisposable, so disposing it tears
 * the bindings down together. A new disposable from the controller triggers a fresh binding pass.
 * Row taps and switch toggles are forwarded to view model commands.
 */
using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Obroria.Controls;
using Obroria.RobotCore.Managers;
using Obroria.RobotCore.Models;
using ReactiveUI;
using Rg.Plugins.Popup.Services;
using StructuredLogging;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obroria.Ui.ProductControlV2.Scheduling
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AirCareProductControlV2ScheduleView : ObroriaContentView<AirCareProductControlV2ScheduleViewModel>, IProductControllerPage
    {
        /// <summary>
        /// Keeps the resolved view model so the handlers below can put it back into ViewModel when
        /// ViewModel is null.
        /// </summary>
        private AirCareProductControlV2ScheduleViewModel V2ScheduleViewModel;

        public AirCareProductControlV2ScheduleView()
        {
            InitializeComponent();

            var app = (App)Application.Current;
            ViewModel = app.GetRegisteredInstance<AirCareProductControlV2ScheduleViewModel>();
            V2ScheduleViewModel = ViewModel;

            IProductController productController = app.GetRegisteredInstance<IProductController>();
            CompositeDisposable disposable = productController.Disposable;
            productController.RegisterPage(this);

            BindData(disposable);
        }

        private void BindData(CompositeDisposable disposable)
        {
            // Writes a trace entry when the composite is disposed, which marks the teardown of
            // this binding set.
            Disposable.Create(() => StructuredLogger.Trace(message: "Disposing of schedule view model"))
            .DisposeWith(disposable);

            // An empty subscription is enough to run the observable's pipeline for as long as the
            // disposable lives.
            ViewModel.ConnectedDeviceObservable.Subscribe().DisposeWith(disposable);

            // This is a two-way binding, so changes in either direction sync.
            this.Bind(ViewModel, vm => vm.ScheduleConflictIsVisible, v => v.ScheduleConflictStackLayout.IsVisible)
                .DisposeWith(disposable);

            this.OneWayBind(ViewModel, V2ScheduleViewModel => V2ScheduleViewModel.ScheduledCleanings, v => v.ScheduleListView.ItemsSource)
                .DisposeWith(disposable);

            //Setup commands
            this.BindCommand(ViewModel, vm => vm.AlertBannerCommand, v => v.AlertBannerGesture)
                .DisposeWith(disposable);
            this.BindCommand(ViewModel, vm => vm.AddScheduleCommand, v => v.AddRobotButton);
        }

        public ProductControlPages GetProductControlPageType()
        {
            return ProductControlPages.mappingSchedule;
        }

        public void OnItemSelectStatusChangedInCarousel(bool isTabSelected)
        {
            // The view model is reassigned only when this tab becomes selected, not when it is
            // deselected.
            if (V2ScheduleViewModel != null && isTabSelected)
            {
                ViewModel = V2ScheduleViewModel;
            }
        }

        public void OnNewProductControlPageDisposable(CompositeDisposable disposable)
        {
            ViewModel = V2ScheduleViewModel;
            // Binding again attaches every binding to the newly supplied disposable.
            BindData(disposable);
        }

        void Handle_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (e == null)
                return;
            ProductSchedule schdl = e.Item as ProductSchedule;
            ViewModel = ViewModel ?? V2ScheduleViewModel;
            // ReactiveCommand.Execute does nothing until it is subscribed.
            ViewModel.EditScheduleCommand.Execute(schdl).Subscribe();
            // Clearing the selection stops the tapped row from staying highlighted.
            ScheduleListView.SelectedItem = null;
        }     

        public void Handle_Toggled(object sender, ToggledEventArgs e)
        {
            if (e == null)
                return;
            var _switch = (Switch)sender;
            var lp = _switch.BindingContext;
            var schdl = lp as ProductSchedule;

            ViewModel = ViewModel ?? V2ScheduleViewModel;
            // The command fires only when the switch differs from the tracked state, so a toggle
            // whose value already matches the tracking list is ignored.
            if (lp != null && ViewModel != null && _switch.IsToggled != ViewModel.ToggleItemTrackingList[schdl.Id])
                ViewModel.ScheduleToggledCommand.Execute(schdl);
        }
    }
}
