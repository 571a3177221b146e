/*
 * Connects a notification-preferences view model to this page's XAML controls through ReactiveUI.
 * The constructor builds the XAML, stores the view model, and registers every binding inside
 * WhenActivated, so each set of bindings is tied to one activation of the page. Each toggle's
 * IsToggled is bound both ways to a view-model property. Each tappable row runs the single shared
 * SaveSettingsCommand with a fixed string naming that row. Three container groups show or hide
 * according to the view model's device flags, and the view model's loading and connected-devices
 * observables are subscribed last.
 */
using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Obroria.RobotCore.Api.Client.Models;
using Obroria.Ui.Account;
using ReactiveUI;
using ReactiveUI.XamForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obroria.Ui.Account
{
    public partial class NotificationPreferencesPage : ReactiveObroriaContentPage<NotificationPreferencesViewModel>
	{
		public NotificationPreferencesPage (NotificationPreferencesViewModel viewModel)
		{
			// This must run before the bindings below, because it creates the named controls that
			// the binding expressions read.
			InitializeComponent ();

			// This is set before activation can occur, because the activation block reads
			// ViewModel directly, for example ViewModel.LoadingSpinnerIsVisibleObservable, instead
			// of going through a binding.
			ViewModel = viewModel;
			
			// Every subscription made here is added to the disposable, so it ends when the page
			// deactivates. A later activation creates a fresh set rather than stacking onto an
			// earlier one.
			this.WhenActivated(disposable =>
			{
			    // This binding is one-way. The spinner's visibility follows the view-model
			    // observable, and nothing flows back from the control.
			    ViewModel.LoadingSpinnerIsVisibleObservable.BindTo(
			                                        this, v => v.LoadingSpinner.IsVisible)
			                                    .DisposeWith(disposable);
			    
			    // This is a two-way Bind, so flipping the switch writes the value to the view
			    // model, and a change in the view model moves the switch.
			    this.Bind(ViewModel, vm => vm.ObroriaNews, v => v.ObroriaNewsSwitch.IsToggled)
			        .DisposeWith(disposable);
			    
			    // Observable.Return gives one constant parameter, so every run of the shared save
			    // command from this row receives "ObroriaNewsTap". No event name is passed here,
			    // so ReactiveUI picks the control's default event, whereas the later rows name
			    // "Tapped" explicitly.
			    this.BindCommand(ViewModel, vm => vm.SaveSettingsCommand, v => v.ObroriaNewsTap, Observable.Return("ObroriaNewsTap"))
			        .DisposeWith(disposable);
			    
			    this.Bind(ViewModel, vm => vm.CleaningErrors, v => v.CleaningErrorsSwitch.IsToggled)
			        .DisposeWith(disposable);
			   
			    this.Bind(ViewModel, vm => vm.JobStatus, v => v.JobStatusSwitch.IsToggled)
			        .DisposeWith(disposable);
			    
			    this.Bind(ViewModel, vm => vm.BinFull, v => v.BinFullSwitch.IsToggled)
			        .DisposeWith(disposable);
			    
			    this.Bind(ViewModel, vm => vm.ScheduleReminders, v => v.ScheduleRemindersSwitch.IsToggled)
			        .DisposeWith(disposable);
			    
			    this.Bind(ViewModel, vm => vm.RobotFilterLifeStatus, v => v.RobotFilterLifeStatusSwitch.IsToggled)
			        .DisposeWith(disposable);
			    
			    this.Bind(ViewModel, vm => vm.AutoUpdateFirmware, v => v.AutoUpdateFirmware.IsToggled)
			        .DisposeWith(disposable);
			    
			    // From here on, each row names the "Tapped" event explicitly and passes its own
			    // constant string to the same SaveSettingsCommand. That string is the only thing
			    // that tells the command which row started the save.
			    this.BindCommand(ViewModel, vm => vm.SaveSettingsCommand, v => v.CleanErrorsTap, Observable.Return("CleanErrorsTap"), "Tapped")
			        .DisposeWith(disposable);
			    
			    this.BindCommand(ViewModel, vm => vm.SaveSettingsCommand, v => v.JobStatusTap, Observable.Return("JobStatusTap"), "Tapped")
			        .DisposeWith(disposable);
			    
			    this.BindCommand(ViewModel, vm => vm.SaveSettingsCommand, v => v.BinFullTap, Observable.Return("BinFullTap"), "Tapped")
			        .DisposeWith(disposable);
				
				this.BindCommand(ViewModel, vm => vm.SaveSettingsCommand, v => v.ScheduleRemindersTap, Observable.Return("ScheduleRemindersTap"), "Tapped")
			        .DisposeWith(disposable);
				
				this.BindCommand(ViewModel, vm => vm.SaveSettingsCommand, v => v.RobotFilterLifeStatusTap, Observable.Return("RobotFilterLifeStatusTap"), "Tapped")
			        .DisposeWith(disposable);
				
				this.BindCommand(ViewModel, vm => vm.SaveSettingsCommand, v => v.AutoUpdateFirmwareTap, Observable.Return("AutoUpdateFirmwareTap"), "Tapped")
					.DisposeWith(disposable);
				
                // These view-model properties carry the same names as the switches they drive.
                this.Bind(ViewModel, vm => vm.FormulaStatusSwitch, v => v.FormulaStatusSwitch.IsToggled)
                    .DisposeWith(disposable);
                                              
                this.Bind(ViewModel, vm => vm.CrosswaveFilterLifeStatusSwitch, v => v.CrosswaveFilterLifeStatusSwitch.IsToggled)
                    .DisposeWith(disposable);

                this.Bind(ViewModel, vm => vm.BrushRollStatusSwitch, v => v.BrushRollStatusSwitch.IsToggled)
                    .DisposeWith(disposable);

                this.BindCommand(ViewModel, vm => vm.SaveSettingsCommand, v => v.FormulaStatusTap, Observable.Return("FormulaStatusTap"), "Tapped")
                    .DisposeWith(disposable);

                this.BindCommand(ViewModel, vm => vm.SaveSettingsCommand, v => v.CrosswaveFilterLifeStatusTap, Observable.Return("CrosswaveFilterLifeStatusTap"), "Tapped")
                    .DisposeWith(disposable);

                this.BindCommand(ViewModel, vm => vm.SaveSettingsCommand, v => v.BrushRollStatusTap, Observable.Return("BrushRollStatusTap"), "Tapped")
                    .DisposeWith(disposable);
                    
                this.Bind(ViewModel, vm => vm.IndoorAirQualityAlerts, v => v.IndoorAirQualityAlerts.IsToggled)
                    .DisposeWith(disposable);

                this.Bind(ViewModel, vm => vm.OutdoorAirQualityAlerts, v => v.OutdoorAirQualityAlerts.IsToggled)
                    .DisposeWith(disposable);

                this.Bind(ViewModel, vm => vm.PreFilterStatusSwitch, v => v.PreFilterStatusSwitch.IsToggled)
                    .DisposeWith(disposable);

                this.Bind(ViewModel, vm => vm.HighEfficientFilterStatusSwitch, v => v.HighEfficientFilterStatusSwitch.IsToggled)
                    .DisposeWith(disposable);

                this.Bind(ViewModel, vm => vm.ActivatedCarbonFilterStatusSwitch, v => v.ActivatedCarbonFilterStatusSwitch.IsToggled)
                    .DisposeWith(disposable);

                this.Bind(ViewModel, vm => vm.AirPurifierDisconnectionSwitch, v => v.AirPurifierDisconnectionSwitch.IsToggled)
                    .DisposeWith(disposable);

                // These air-related rows follow the same pattern: one constant string per row, all
                // routed to SaveSettingsCommand.
                this.BindCommand(ViewModel, vm => vm.SaveSettingsCommand, v => v.IndoorAirQualityAlertsTap, Observable.Return("IndoorAirQualityAlertsTap"), "Tapped")
                    .DisposeWith(disposable);

                this.BindCommand(ViewModel, vm => vm.SaveSettingsCommand, v => v.OutdoorAirQualityAlertsTap, Observable.Return("OutdoorAirQualityAlertsTap"), "Tapped")
                    .DisposeWith(disposable);

                this.BindCommand(ViewModel, vm => vm.SaveSettingsCommand, v => v.PreFilterStatusTap, Observable.Return("PreFilterStatusTap"), "Tapped")
                    .DisposeWith(disposable);

                this.BindCommand(ViewModel, vm => vm.SaveSettingsCommand, v => v.HighEfficientFilterStatusTap, Observable.Return("HighEfficientFilterStatusTap"), "Tapped")
                    .DisposeWith(disposable);

                this.BindCommand(ViewModel, vm => vm.SaveSettingsCommand, v => v.ActivatedCarbonFilterStatusTap, Observable.Return("ActivatedCarbonFilterStatusTap"), "Tapped")
                    .DisposeWith(disposable);

                this.BindCommand(ViewModel, vm => vm.SaveSettingsCommand, v => v.AirPurifierDisconnectionTap, Observable.Return("AirPurifierDisconnectionTap"), "Tapped")
                    .DisposeWith(disposable);

                // These lines show or hide whole groups of toggles. Because they use Bind rather
                // than OneWayBind, a change to a group's IsVisible would also be written back to
                // the view model.
                this.Bind(ViewModel, vm => vm.HasRobot, v => v.RobotToggles.IsVisible).DisposeWith(disposable);
                this.Bind(ViewModel, vm => vm.HasCrosswave, v => v.CrossWaveToggles.IsVisible).DisposeWith(disposable);
                this.Bind(ViewModel, vm => vm.HasAirCare, v => v.AirToggles.IsVisible).DisposeWith(disposable);
					
				// Both observables are subscribed without handlers, so only their side effects
				// matter here. Each subscription is disposed together with the bindings when the
				// page deactivates.
				ViewModel.GetNotificationPreferences.Subscribe().DisposeWith(disposable);
			    ViewModel.ConnectedDevicesObservable.Subscribe().DisposeWith(disposable);
			});
		}
	}
}
