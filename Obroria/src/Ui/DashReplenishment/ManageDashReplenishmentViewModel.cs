/*
 * Drives a page that lets the user open settings for one replenishable thing or deregister it,
 * looking the thing up by name through the repository. Initialize stores the name and loads the
 * thing, and both commands are enabled only while a thing is loaded. Deregistering first asks the
 * view for confirmation through DeregisterInteraction, then calls the registrar and dispatches
 * Deregistered to the store. Opening settings dispatches ManageSettingsSelected with the name. The
 * commands and the interaction are created on activation, so they are null before it.
 */
using System;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Disposables;
using Obroria.VeldeNex;
using Obroria.Redux;
using Obroria.Redux.Actions.ManageDashReplenishment;
using Obroria.RobotCore.DashReplenishment;
using Obroria.Utils;
using ReactiveUI;

namespace Obroria.Ui.DashReplenishment
{
    public class ManageDashReplenishmentViewModel : ReactiveObject, IActivatableViewModel, IContainerInitializable<string>
    {
        readonly ViewModelActivator _activator = new ViewModelActivator();
        ViewModelActivator IActivatableViewModel.Activator => _activator;

        private ReplenishableThing _replenishableThing;
        protected ReplenishableThing ReplenishableThing
        {
            get => _replenishableThing;
            set => this.RaiseAndSetIfChanged(ref _replenishableThing, value);
        }

        private string _thingName;
        protected string ThingName
        {
            get => _thingName;
            set => this.RaiseAndSetIfChanged(ref _thingName, value);
        }
        private readonly IReplenishableThingRepository _replenishableThingRepository;

        public ReactiveCommand<Unit, Unit> ManageSettingsCommand;
        public ReactiveCommand<Unit, Unit> DeregisterCommand;
        public Interaction<Unit, bool> DeregisterInteraction;

        public bool ShowAmazonCertificationTestingUI;

        public ManageDashReplenishmentViewModel(IAppStore store, IReplenishableThingRepository replenishableThingRepository,
                                                IDashReplenishmentRegistrar dashReplenishmentRegistrar, IAppConfiguration appConfig)
        {
            _replenishableThingRepository = replenishableThingRepository;

            this.WhenActivated(disposable =>
            {
                // A new interaction is created on each activation, so the view must register its
                // handler after activation; otherwise Handle throws UnhandledInteractionException.
                DeregisterInteraction = new Interaction<Unit, bool>();

                // Because Initialize assigns the thing asynchronously, both commands stay disabled
                // until the lookup completes, and they remain disabled if the lookup returns null.
                var hasThingObservable = this.WhenAnyValue(vm => vm.ReplenishableThing)
                                             .Select(r => r != null);

                // Only the name is dispatched, not the loaded thing.
                ManageSettingsCommand = ReactiveCommand.Create(() => { store.Dispatch(new ManageSettingsSelected(ThingName)); }, hasThingObservable)
                                                       .DisposeWith(disposable);
                
                DeregisterCommand = ReactiveCommand.CreateFromTask(async () => 
                {
                    // If the view answers false, the registrar is not called and nothing is
                    // dispatched.
                    var confirmResult = await DeregisterInteraction.Handle(Unit.Default);
                    if (confirmResult)
                    {
                        // If deregistration throws, Deregistered is not dispatched and the
                        // exception goes to the command's ThrownExceptions.
                        await dashReplenishmentRegistrar.DeregisterDashReplenishment(ReplenishableThing);
                        store.Dispatch(new Deregistered());
                    }
                }, hasThingObservable).DisposeWith(disposable);
            });
        }

        /// <summary>
        /// ThingName is set before the await, so it is available at once, while the thing arrives
        /// later and then enables the commands.
        /// </summary>
        public async void Initialize(string thingName)
        {
            ThingName = thingName;
            ReplenishableThing = await _replenishableThingRepository.GetReplenishableThing(thingName);
        }
    }
}
