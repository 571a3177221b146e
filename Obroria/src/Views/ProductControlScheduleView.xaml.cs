/*
 * Shows the view model's scheduled cleanings and ties its bindings and commands to the caller's
 * CompositeDisposable, so disposing it ends them. Tapping a row runs the edit command for that
 * schedule. Flipping a row's switch runs the toggle command only when the switch state differs
 * from the view model's tracked state for that schedule's Id.
 */
using Obroria.RobotCore.Models;
using Obroria.ViewModels;
using Obroria.Ui;
using ReactiveUI;
using System;
using System.Linq.Expressions;
using System.Reactive.Disposables;
using StructuredLogging;
using Xamarin.Forms;
using Obroria.Controls;

namespace Obroria.Views
{
    public partial class ProductControlScheduleView : ObroriaContentView<ProductControlScheduleViewModel>
    {
        public ProductControlScheduleView(ProductControlScheduleViewModel viewModel,
            CompositeDisposable disposable)
        {
            InitializeComponent();
            ViewModel = viewModel;

            // Writes a trace entry when the passed-in disposable is disposed.
            Disposable.Create(() => StructuredLogger.Trace("Disposing of product control schedule view")).DisposeWith(disposable);

            // An empty subscription keeps the connected-device observable active until the
            // disposable is disposed.
            ViewModel.ConnectedDeviceObservable.Subscribe().DisposeWith(disposable);

            this.Bind(ViewModel, vm => vm.ScheduleConflictIsVisible, v => v.ScheduleConflictStackLayout.IsVisible).DisposeWith(disposable);

            this.OneWayBind(ViewModel, vm => vm.ScheduledCleanings, v => v.ScheduleListView.ItemsSource).DisposeWith(disposable);

            this.BindCommand(ViewModel, vm => vm.AlertBannerCommand, v => v.AlertBannerGesture).DisposeWith(disposable);
            this.BindCommand(ViewModel, vm => vm.AddScheduleCommand, v => v.AddRobotButton);
        }

        private void Handle_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (e == null)
            {
                return;
            }

            ViewModel.EditScheduleCommand.Execute(e.Item as ProductSchedule).Subscribe();
            // Clears the selection after the edit command runs, so the tapped row does not stay
            // selected.
            ScheduleListView.SelectedItem = null;
        }

        public void Handle_Toggled(object sender, ToggledEventArgs e)
        {
            if (e == null)
            {
                return;
            }

            var switcher = (Switch)sender;
            var context = switcher.BindingContext;
            var scheduleItem = context as ProductSchedule;

            // Equal states mean the switch already matches the tracked value, so no command is
            // sent.
            if (context == null || switcher.IsToggled == ViewModel.ToggleItemTrackingList[scheduleItem.Id])
            {
                return;
            }

            ViewModel.ScheduleToggledCommand.Execute(scheduleItem);
        }
    }
}
