/*
 * Shows one past cleaning session: a map widget, two summary columns, date and mode labels, a
 * command list and previous/next session arrows. The constructor resolves the view model from the
 * app's registered instances. Each time the page activates, it binds view-model properties and
 * commands to the controls. Every subscription is added to the activation's disposable, so all of
 * them end when the page deactivates.
 */
using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Obroria.RobotCore.Models;
using ReactiveUI;
using ReactiveUI.XamForms;
using Xamarin.Forms.Xaml;
using System.Linq.Expressions;

namespace Obroria.Ui.ProductControlV2.Products.Mapping
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MappingHistoryDetailView : ObroriaContentPage<MappingHistoryDetailViewModel>
    {
        public MappingHistoryDetailView()
        {
            InitializeComponent();
            // The view model must be set here, before activation, because the WhenActivated block
            // calls ViewModel.WhenAnyValue and ViewModel.IsLoading on it directly.
            ViewModel = ((App)App.Current).GetRegisteredInstance<MappingHistoryDetailViewModel>();

            this.WhenActivated(disposable =>
            {
                this.OneWayBind(ViewModel, vm => vm.MapUpdateData, v => v.MapWidget.MapUpdateData)
                    .DisposeWith(disposable);
                this.OneWayBind(ViewModel, vm => vm.DockLocationData, v => v.MapWidget.DockLocationData)
                    .DisposeWith(disposable);
                this.OneWayBind(ViewModel, vm => vm.RobotLocationData, v => v.MapWidget.RobotLocationData)
                    .DisposeWith(disposable);
                this.OneWayBind(ViewModel, vm => vm.CleaningPathData, v => v.MapWidget.CleaningPathData)
                    .DisposeWith(disposable);
                this.OneWayBind(ViewModel, vm => vm.AreaListData, v => v.MapWidget.AreaListData)
                    .DisposeWith(disposable);
                // The error label and the map widget show in turn: when HasMapHistoryError is
                // true, the label shows and the next binding hides the map through
                // BooleanConverter.
                this.OneWayBind(ViewModel, vm => vm.HasMapHistoryError, v => v.MapFailedToLoadLabel.IsVisible)
                    .DisposeWith(disposable);
                this.OneWayBind(ViewModel, vm => vm.HasMapHistoryError, v => v.MapWidget.IsVisible, BooleanConverter)
                    .DisposeWith(disposable);
                this.OneWayBind(ViewModel, vm => vm.CommandsList, v => v.CommandsGridListView.ItemsSource)
                    .DisposeWith(disposable);
                this.OneWayBind(ViewModel, vm => vm.SessionSummary.ColumnOneIcon, v => v.ColumnOneIcon.Source)
                    .DisposeWith(disposable);
                this.OneWayBind(ViewModel, vm => vm.SessionSummary.ColumnTwoIcon, v => v.ColumnTwoIcon.Source)
                    .DisposeWith(disposable);
                this.OneWayBind(ViewModel, vm => vm.SessionSummary.ColumnOneValue, v => v.ColumnOneValue.Text)
                    .DisposeWith(disposable);
                this.OneWayBind(ViewModel, vm => vm.SessionSummary.ColumnTwoValue, v => v.ColumnTwoValue.Text)
                    .DisposeWith(disposable);
                this.OneWayBind(ViewModel, vm => vm.CurrentDate, v => v.CurrentDateLabel.Text)
                    .DisposeWith(disposable);
                this.OneWayBind(ViewModel, vm => vm.CurrentSessionText, v => v.CurrentSessionLabel.Text)
                    .DisposeWith(disposable);
                this.OneWayBind(ViewModel, vm => vm.CurrentSessionMode, v => v.CurrentSessionMode.Text)
                    .DisposeWith(disposable);
                // Both arrows show when either direction exists and both hide when neither does,
                // so the pair keeps a fixed layout. The opacity bindings below then dim the side
                // that cannot move.
                ViewModel
                    .WhenAnyValue(x => x.HasNextSession, x => x.HasPreviousSession,
                        (hasNextSession, hasPreviousSession) => hasNextSession || hasPreviousSession)
                    .BindTo(this, v => v.PreviousSession.IsVisible)
                    .DisposeWith(disposable);
                ViewModel
                    .WhenAnyValue(x => x.HasNextSession, x => x.HasPreviousSession,
                        (hasNextSession, hasPreviousSession) => hasNextSession || hasPreviousSession)
                    .BindTo(this, v => v.NextSession.IsVisible)
                    .DisposeWith(disposable);
                // Opacity is 1.0 when the direction exists and 0.2 when it does not. For example,
                // with HasPreviousSession false and HasNextSession true, both arrows show, but the
                // previous arrow is drawn at 0.2.
                ViewModel.WhenAnyValue(vm => vm.HasPreviousSession, (hasPreviousSession) => hasPreviousSession ? 1.0 : 0.2)
                    .BindTo(this, v => v.PreviousSession.Opacity)
                    .DisposeWith(disposable);
                ViewModel.WhenAnyValue(vm => vm.HasNextSession, (hasNextSession) => hasNextSession ? 1.0 : 0.2)
                    .BindTo(this, v => v.NextSession.Opacity)
                    .DisposeWith(disposable);
                this.OneWayBind(ViewModel, vm => vm.SessionSummary.ColumnOneDescriptor, v => v.ColumnOneDescription.Text)
                    .DisposeWith(disposable);
                this.OneWayBind(ViewModel, vm => vm.SessionSummary.ColumnTwoDescriptor, v => v.ColumnTwoDescription.Text)
                    .DisposeWith(disposable);
                // LoadingSpinner.IsVisible is set both from HasMapHistory here and from IsLoading
                // further down, so whichever source emits last decides the spinner's state.
                this.OneWayBind(ViewModel, vm => vm.HasMapHistory, v => v.LoadingSpinner.IsVisible).DisposeWith(disposable);
                // Each command binding also ties the button's enabled state to the command's
                // CanExecute.
                this.BindCommand(ViewModel, vm => vm.BackCommand, v => v.BackButton).DisposeWith(disposable);
                this.BindCommand(ViewModel, vm => vm.PreviousSessionCommand, v => v.PreviousSession).DisposeWith(disposable);
                this.BindCommand(ViewModel, vm => vm.NextSessionCommand, v => v.NextSession).DisposeWith(disposable);
                ViewModel.IsLoading.BindTo(this, v => v.LoadingSpinner.IsVisible).DisposeWith(disposable);
                // Subscribing with no handlers keeps CurrentDeviceObservable running while the
                // page is active. Any effect comes from the observable itself, and it stops when
                // the activation disposable is disposed.
                ViewModel.CurrentDeviceObservable.Subscribe().DisposeWith(disposable);
            });
        }

        /// <summary>
        /// Used as the selector for the map's IsVisible binding. It negates the error flag, so the
        /// map shows only while HasMapHistoryError is false.
        /// </summary>
        private bool BooleanConverter(bool value)
        {
            return !value;
        }
    }
}
