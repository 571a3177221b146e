/*
 * Drives a success screen whose one button dispatches Redux actions to the app store and whose
 * label is a localized string chosen by NextButtonIsDoneButton. Both the command and the label
 * helper are created only when the view model is activated, so they must not be used before
 * activation.
 */
using System;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Obroria.VeldeNex;
using Obroria.Internationalization;
using Obroria.Redux.Actions.Alexa;
using ReactiveUI;

namespace Obroria.Ui.Alexa
{
	public class AlexaSuccessViewModel : ReactiveObject, IActivatableViewModel
	{
		private readonly ViewModelActivator _activator = new ViewModelActivator();
		ViewModelActivator IActivatableViewModel.Activator => _activator;

		private bool _nextButtonIsDoneButton;
		public bool NextButtonIsDoneButton
		{
			get => _nextButtonIsDoneButton;
			set => this.RaiseAndSetIfChanged(ref _nextButtonIsDoneButton, value);
		}

		private ObservableAsPropertyHelper<string> _doneButtonText;
		public string DoneButtonText => _doneButtonText.Value;

		/// <summary>
		/// Stays null until the first activation, and a new command is created on each activation.
		/// </summary>
		public ReactiveCommand<Unit, Unit> DoneCommand;

		private string _thingName;
		public string ThingName
		{
			get => _thingName;
			set => this.RaiseAndSetIfChanged(ref _thingName, value);
		}

		private string _modelNumber;
		public string ModelNumber
		{
			get => _modelNumber;
			set => this.RaiseAndSetIfChanged(ref _modelNumber, value);
		}

		private readonly IStringProvider _stringProvider;

		public AlexaSuccessViewModel(IAppStore store, IStringProvider stringProvider)
		{
			_stringProvider = stringProvider;
			this.WhenActivated(disposable =>
			{
				// When NextButtonIsDoneButton is true, DoneSelected is dispatched first and then
				// NextSelected. Otherwise only NextSelected is sent, carrying the current
				// ThingName and ModelNumber.
				DoneCommand = ReactiveCommand.Create(() =>
				{
					if (NextButtonIsDoneButton)
					{
						store.Dispatch(new DoneSelected());
					}

					store.Dispatch(new NextSelected(ThingName, ModelNumber));
				});

				// The label tracks the flag: true gives the done string and false the next string.
				// The subscription is disposed on deactivation.
				_doneButtonText = this.WhenAnyValue(vm => vm.NextButtonIsDoneButton)
					.ObserveOn(RxApp.MainThreadScheduler)
					.Select(isDone =>
					{
						if (isDone)
						{
							return _stringProvider.GetString("alexa_success_done_button");
						}

						return _stringProvider.GetString("dash_replenishment_success_next_button");
					})
					.ToProperty(this, vm => vm.DoneButtonText)
					.DisposeWith(disposable);
			});
		}
	}
}
