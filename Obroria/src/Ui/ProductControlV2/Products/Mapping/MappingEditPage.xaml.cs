/*
 * Connects the map editing page to its view model for the whole time the page is active.
 * View-model state flows one way into the map widget, the count labels and the mode icons, and
 * changes to it trigger fades and banner animations. Buttons and gesture recognizers call
 * view-model commands. Events raised by the widget (an area added, a selection, a saved list, an
 * update applied, a dock overlap) are sent back into view-model methods. Every subscription is
 * tied to the activation disposable, so all of this is torn down on deactivation and rebuilt on
 * the next activation.
 */
using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Obroria.RobotCore.Models.Mapping;
using Obroria.RobotCore.Mqtt.Translators.MappingTranslators;
using Obroria.Ui.Mapping;
using ReactiveUI;
using Xamarin.Forms;

namespace Obroria.Ui.ProductControlV2.Products.Mapping
{
    public partial class MappingEditPage : ObroriaContentPage<MappingEditPageViewModel>
    {
        public MappingEditPage()
        {
            InitializeComponent();

            // The cast assumes Application.Current is this program's App, and throws otherwise.
            // The view model is assigned before WhenActivated runs, so every binding inside the
            // block sees a non-null ViewModel.
            var app = (App) Application.Current;
            ViewModel = app.GetRegisteredInstance<MappingEditPageViewModel>();

            // WhenActivated runs this block on each activation. Anything added with DisposeWith is
            // disposed on deactivation, so bindings and event handlers do not pile up over
            // repeated visits.
            this.WhenActivated(disposable =>
            {
                // The map widget gets its data only through these one-way bindings. It never
                // writes back through them; changes it makes come back through the events
                // subscribed further down.
                this.OneWayBind(ViewModel, vm => vm.MapUpdateData, v => v.MapWidget.MapUpdateData).DisposeWith(disposable);
                this.OneWayBind(ViewModel, vm => vm.DockLocationData, v => v.MapWidget.DockLocationData).DisposeWith(disposable);
                this.OneWayBind(ViewModel, vm => vm.RobotLocationData, v => v.MapWidget.RobotLocationData).DisposeWith(disposable);
                this.OneWayBind(ViewModel, vm => vm.AreaListData, v => v.MapWidget.AreaListData).DisposeWith(disposable);
                this.OneWayBind(ViewModel, vm => vm.AddNewArea, v => v.MapWidget.AddNewArea).DisposeWith(disposable);
                this.OneWayBind(ViewModel, vm => vm.SelectedAreas, v => v.MapWidget.SelectedAreas).DisposeWith(disposable);
                this.OneWayBind(ViewModel, vm => vm.SaveAreaListData, v => v.MapWidget.SaveAreaListData).DisposeWith(disposable);
                this.OneWayBind(ViewModel, vm => vm.UpdateSelectedAreas, v => v.MapWidget.UpdateSelectedAreas).DisposeWith(disposable);
                // These three bindings put the remaining counts for each zone type into the label
                // Text.
                this.OneWayBind(ViewModel, vm => vm.KeepInsRemainingCount, v => v.KeepInsRemainingLabel.Text).DisposeWith(disposable);
                this.OneWayBind(ViewModel, vm => vm.KeepOutsRemainingCount, v => v.KeepOutsRemainingLabel.Text).DisposeWith(disposable);
                this.OneWayBind(ViewModel, vm => vm.VirtualWallsRemainingCount, v => v.VirtualWallsRemainingLabel.Text).DisposeWith(disposable);
                // The Save button is enabled only while the robot is connected and no zone overlaps the dock.
                Observable.CombineLatest(
                        ViewModel.WhenAnyValue(vm => vm.HasDockOverlap),
                        ViewModel.IsDeviceConnectedObservable,
                        (hasDockOverlap, isConnected) => isConnected && !hasDockOverlap)
                    .BindTo(this, v => v.SaveButton.IsEnabled).DisposeWith(disposable);
                // The Save button fades to DISABLED_OPACTIY while the error banner is visible and
                // returns to full opacity when it is hidden. This is separate from IsEnabled,
                // which is set by the connection and overlap check above.
                ViewModel.WhenAnyValue(v => v.ErrorAlertBanner).Subscribe(async x => await SaveButton.FadeTo(x.IsVisible ? DISABLED_OPACTIY : 1)).DisposeWith(disposable);
                ViewModel.WhenAnyValue(v => v.ErrorAlertBanner).Subscribe(async v => await AnimateBanner(v, ErrorAlertBanner, ErrorAlertBannerText)).DisposeWith(disposable);
                this.OneWayBind(ViewModel, vm => vm.WetModeIconVisible, v => v.WetModeIcon.IsVisible).DisposeWith(disposable);
                this.OneWayBind(ViewModel, vm => vm.WetDryModeDisplay, v => v.WetDryModeDisplay.Text).DisposeWith(disposable);
                // WhenAnyValue emits the current value as soon as it is subscribed. The overlap
                // message and the button grid therefore start in the right state on activation,
                // not only after the first change.
                ViewModel.WhenAnyValue(x => x.HasDockOverlap).Subscribe(async x => await AnimateDockOverlapMessage(x)).DisposeWith(disposable);
                ViewModel.WhenAnyValue(x => x.SelectedAreas).Subscribe(async x => await AnimateButtonGrid(x)).DisposeWith(disposable);

                // Commands are bound to gesture recognizers as well as buttons. Tapping a mode or
                // add area element runs the matching view-model command.
                this.BindCommand(ViewModel, vm => vm.CloseCommand, v => v.CloseButton).DisposeWith(disposable);
                this.BindCommand(ViewModel, vm => vm.SaveCommand, v => v.SaveButton).DisposeWith(disposable);
                this.BindCommand(ViewModel, vm => vm.AddKeepInZoneCommand, v => v.AddKeepInZoneGestureRecognizer).DisposeWith(disposable);
                this.BindCommand(ViewModel, vm => vm.AddKeepOutZoneCommand, v => v.AddKeepOutZoneGestureRecognizer).DisposeWith(disposable);
                this.BindCommand(ViewModel, vm => vm.AddVirtualWallCommand, v => v.AddVirtualWallGestureRecognizer).DisposeWith(disposable);
                this.BindCommand(ViewModel, vm => vm.WetModeCommand, v => v.WetModeGestureRecognizer).DisposeWith(disposable);
                this.BindCommand(ViewModel, vm => vm.NoWetModeCommand, v => v.NoWetModeGestureRecognizer).DisposeWith(disposable);
                this.BindCommand(ViewModel, vm => vm.DryModeCommand, v => v.DryModeGestureRecognizer).DisposeWith(disposable);
                this.BindCommand(ViewModel, vm => vm.WetDryModeCommand, v => v.WetDryModeGestureRecognizer).DisposeWith(disposable);
                this.BindCommand(ViewModel, vm => vm.DeleteCommand, v => v.DeleteGestureRecognizer).DisposeWith(disposable);
                this.BindCommand(ViewModel, vm => vm.RemoveAllCommand, v => v.RemoveAllMapEditsGestureRecognizer).DisposeWith(disposable);

                // Each add flag drives two subscriptions, one fading the add button and one fading
                // its label, so the pair always fades together.
                ViewModel.WhenAnyValue(v => v.AddKeepInEnabled).Subscribe(async v => await FadeView(v, AddKeepInZoneButton)).DisposeWith(disposable);
                ViewModel.WhenAnyValue(v => v.AddKeepInEnabled).Subscribe(async v => await FadeView(v, KeepInLabel)).DisposeWith(disposable);
                ViewModel.WhenAnyValue(v => v.AddKeepOutEnabled).Subscribe(async v => await FadeView(v, AddKeepOutZoneButton)).DisposeWith(disposable);
                ViewModel.WhenAnyValue(v => v.AddKeepOutEnabled).Subscribe(async v => await FadeView(v, KeepOutLabel)).DisposeWith(disposable);
                ViewModel.WhenAnyValue(v => v.AddVirtualWallEnabled).Subscribe(async v => await FadeView(v, AddVirtualWallButton)).DisposeWith(disposable);
                ViewModel.WhenAnyValue(v => v.AddVirtualWallEnabled).Subscribe(async v => await FadeView(v, VirtualWallLabel)).DisposeWith(disposable);

                // Each mode flag is passed to ToggleButton together with a normal view and a
                // selected view for that mode.
                ViewModel.WhenAnyValue(v => v.WetModeEnabled).Subscribe(async v => await ToggleButton(v, WetModeButton, WetModeButtonSelected)).DisposeWith(disposable);
                ViewModel.WhenAnyValue(v => v.NoWetModeEnabled).Subscribe(async v => await ToggleButton(v, NoWetModeButton, NoWetModeButtonSelected)).DisposeWith(disposable);
                ViewModel.WhenAnyValue(v => v.DryModeEnabled).Subscribe(async v => await ToggleButton(v, DryModeButton, DryModeButtonSelected)).DisposeWith(disposable);
                ViewModel.WhenAnyValue(v => v.WetDryModeEnabled).Subscribe(async v => await ToggleButton(v, WetDryModeButton, WetDryModeButtonSelected)).DisposeWith(disposable);

                // The subscription has no handler. It exists only so that whatever
                // CurrentDeviceObservable does on subscription keeps running while the page is
                // active.
                ViewModel.CurrentDeviceObservable.Subscribe().DisposeWith(disposable);

                // FromEventPattern attaches the handler when subscribed and detaches it when
                // disposed. Widget events reach the view model only between activation and
                // deactivation.
                var areaAdded = Observable.FromEventPattern<MappingWidget.MappingWidgetAddedAreaEventArgs>(
                    handler => MapWidget.MapAreaAddedHandler += handler,
                    handler => MapWidget.MapAreaAddedHandler -= handler);
                areaAdded.Subscribe(x =>
                {
                    // The new area from the event args is passed to the view model unchanged.
                    ViewModel.AreaAdded(x.EventArgs.AreaAdded);
                }).DisposeWith(disposable);

                var areasSelected = Observable.FromEventPattern<MappingWidget.MappingWidgetSelectedAreasEventArgs>(
                    handler => MapWidget.MapSelectedAreasHandler += handler,
                    handler => MapWidget.MapSelectedAreasHandler -= handler);
                areasSelected.Subscribe(x =>
                {
                    // The widget's current selection is sent to the view model, which can then
                    // update its SelectedAreas. That property is bound back to the widget and also
                    // drives AnimateButtonGrid.
                    ViewModel.AreasSelected(x.EventArgs.SelectedAreas);
                }).DisposeWith(disposable);

                var areaListSaved = Observable.FromEventPattern<MappingWidget.MappingWidgetAreaListSavedEventArgs>(
                    handler => MapWidget.MapAreaListSavedHandler += handler,
                    handler => MapWidget.MapAreaListSavedHandler -= handler);
                areaListSaved.Subscribe(x =>
                {
                    // The event args carry no data that is used here. Only the fact that the
                    // widget saved its area list reaches the view model.
                    ViewModel.AreaListSaved();
                }).DisposeWith(disposable);

                var selectedAreasUpdated = Observable.FromEventPattern<MappingWidget.MappingWidgetSelectedAreasUpdatedEventArgs>(
                    handler => MapWidget.MapSelectedAreasUpdatedHandler += handler,
                    handler => MapWidget.MapSelectedAreasUpdatedHandler -= handler);
                selectedAreasUpdated.Subscribe(x =>
                {
                    // UpdateSelectedAreas acts as a one-shot request to the widget through the
                    // binding above. Setting it back to false once the widget reports the update
                    // lets the next true reach the widget as a fresh change.
                    ViewModel.UpdateSelectedAreas = false;
                }).DisposeWith(disposable);

                var dockOverlap = Observable.FromEventPattern<MappingWidget.MappingWidgetDockOverlapEventArgs>(
                    handler => MapWidget.MapDockOverlapHandler += handler,
                    handler => MapWidget.MapDockOverlapHandler -= handler);
                dockOverlap.Subscribe(x =>
                {
                    // The widget's overlap result is passed to SetDockOverlapMessage.
                    // HasDockOverlap is the view-model value that gates Save and drives the
                    // overlap message animation.
                    ViewModel.SetDockOverlapMessage(x.EventArgs.HasDockOverlap);
                }).DisposeWith(disposable);
            });
        }
    }
}
