/*
 * Shows the durable cleaning settings panel: cleaning pattern, wet/dry mode, run time,
 * dock-after-clean and the loading spinner. The constructor builds the XAML controls and stores
 * the view model. Each time the view is activated, ReactiveUI bindings are set up from view-model
 * properties to control visibility, styles, images and selection. Buttons are also wired to the
 * view-model commands at that time. All bindings are added to the activation's disposable, so they
 * are released on deactivation and rebuilt on the next activation.
 */
#region

using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Obroria.ViewModels;
using ReactiveUI;
using Xamarin.Forms.Xaml;

#endregion

namespace Obroria.Ui.ProductControl
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DurableSettingsContentView : ObroriaContentView<DurableSettingsContentViewModel>
    {
        public DurableSettingsContentView(DurableSettingsContentViewModel viewModel)
        {
            // This must run before the bindings below, because the named controls they reach, such
            // as SpinwaveMode and ApplyButton, are created here.
            InitializeComponent();

            // The view model is assigned before activation so that the WhenActivated block,
            // including its direct use of ViewModel for the spinner observable, sees a non-null
            // model.
            ViewModel = viewModel;

            // The lambda runs on every activation, so each binding is recreated then and disposed
            // through the supplied disposable when the view deactivates.
            this.WhenActivated(disposable =>
            {
                this.OneWayBind(ViewModel, vm => vm.WetDryModeIsVisible, v => v.SpinwaveMode.IsVisible).DisposeWith(disposable);
                this.OneWayBind(ViewModel, vm => vm.PatternSelectIsVisible, v => v.CleanPatternContainer.IsVisible).DisposeWith(disposable);
                // Bind is two-way, unlike OneWayBind, so the three pattern button styles are kept
                // in sync in both directions.
                this.Bind(ViewModel, vm => vm.AutoPatternButtonStyle, v => v.AutoPatternButton.Style).DisposeWith(disposable);
                this.Bind(ViewModel, vm => vm.SpotPatternButtonStyle, v => v.SpotPatternButton.Style).DisposeWith(disposable);
                this.Bind(ViewModel, vm => vm.QuadrantPatternButtonStyle, v => v.QuadrantPatternButton.Style).DisposeWith(disposable);

                // Quadrant visibility comes from its own property, apart from
                // PatternSelectIsVisible, which controls the whole pattern container.
                this.OneWayBind(ViewModel, vm => vm.ShowSpinWaveQuadrantMode, v => v.QuadrantPatternButton.IsVisible).DisposeWith(disposable);

                this.OneWayBind(ViewModel, vm => vm.WetDryModeText, v => v.SpinwaveModeText.Text).DisposeWith(disposable);
                this.OneWayBind(ViewModel, vm => vm.WetDryModeImage, v => v.SpinwaveModeImage.Source).DisposeWith(disposable);

                // Run times
                this.Bind(ViewModel, vm => vm.RunTimeSelections[30], v => v.Minutes30Button.IsSelected).DisposeWith(disposable);
                // Each button's selected state is tied to one key of RunTimeSelections; the keys
                // used are 30, 45, 60 and 120, and the Max button maps to 120.
                this.Bind(ViewModel, vm => vm.RunTimeSelections[45], v => v.Minutes45Button.IsSelected).DisposeWith(disposable);
                this.Bind(ViewModel, vm => vm.RunTimeSelections[60], v => v.Minutes60Button.IsSelected).DisposeWith(disposable);
                this.Bind(ViewModel, vm => vm.RunTimeSelections[120], v => v.MinutesMaxButton.IsSelected).DisposeWith(disposable);

                // Dock after clean
                this.OneWayBind(ViewModel, vm => vm.CanDockAfterClean, v => v.DockingOptionsContainer.IsVisible).DisposeWith(disposable);
                this.OneWayBind(ViewModel, vm => vm.RuntimeDescriptionSmartcleanVisible, v => v.RunTimeSpotDescriptionSmartClean.IsVisible).DisposeWith(disposable);
                this.OneWayBind(ViewModel, vm => vm.RuntimeDescriptionRobotVisible, v => v.RunTimeSpotDescriptionRobot.IsVisible).DisposeWith(disposable);

                // The ShowRunTime flag drives both the label and the selections container, so they
                // appear and hide together.
                this.OneWayBind(ViewModel, vm => vm.ShowRunTime, v => v.RunTimeLabel.IsVisible).DisposeWith(disposable);
                this.OneWayBind(ViewModel, vm => vm.ShowRunTime, v => v.RunTimeSelectionsContainer.IsVisible).DisposeWith(disposable);

                this.OneWayBind(ViewModel, vm => vm.CheckBoxImage, v => v.DockAfterCleanButton.ImageSource).DisposeWith(disposable);

                this.OneWayBind(ViewModel, vm => vm.SpotImage, v => v.SpotPatternButton.ImageSource).DisposeWith(disposable);

                this.OneWayBind(ViewModel, vm => vm.ShowDisclaimer, v => v.CleaningModeDisclaimer.IsVisible).DisposeWith(disposable);

                // Commands
                this.BindCommand(ViewModel, vm => vm.RunTimeSelected, v => v.Minutes30Button, Observable.Return(30)).DisposeWith(disposable);
                // Observable.Return supplies a fixed minute value as the command parameter. For
                // example, tapping Minutes45Button runs RunTimeSelected with 45, and
                // MinutesMaxButton sends 120, the same key its selection binding uses.
                this.BindCommand(ViewModel, vm => vm.RunTimeSelected, v => v.Minutes45Button, Observable.Return(45)).DisposeWith(disposable);
                this.BindCommand(ViewModel, vm => vm.RunTimeSelected, v => v.Minutes60Button, Observable.Return(60)).DisposeWith(disposable);
                this.BindCommand(ViewModel, vm => vm.RunTimeSelected, v => v.MinutesMaxButton, Observable.Return(120)).DisposeWith(disposable);

                this.BindCommand(ViewModel, vm => vm.AutoPatternSelectedCommand, v => v.AutoPatternButton).DisposeWith(disposable);
                this.BindCommand(ViewModel, vm => vm.SpotPatternSelectedCommand, v => v.SpotPatternButton).DisposeWith(disposable);
                this.BindCommand(ViewModel, vm => vm.QuadrantPatternSelectedCommand, v => v.QuadrantPatternButton).DisposeWith(disposable);


                this.BindCommand(ViewModel, vm => vm.DockAfterCleanClicked, v => v.DockAfterCleanButton).DisposeWith(disposable);
                // Apply and Cancel use the view model's own commands, so any enable state those
                // commands expose also reaches the buttons.
                this.BindCommand(ViewModel, vm => vm.ApplyCommand, v => v.ApplyButton).DisposeWith(disposable);
                this.BindCommand(ViewModel, vm => vm.CancelCommand, v => v.CancelButton).DisposeWith(disposable);

                // Loading
                ViewModel.LoadingSpinnerIsVisibleObservable.BindTo(this, v => v.LoadingSpinner.IsVisible).DisposeWith(disposable);

                ViewModel.LoadingSpinnerIsVisibleObservable.Subscribe().DisposeWith(disposable);
            });
        }
    }
}
