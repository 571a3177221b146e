/*
 * Joins two reactions into one stream. A sign-in loads the Dash Replenishment registrations into
 * the repository. A set-up request registers a product through the registrar while a loading
 * indicator shows. The set-up asks the repository for the thing, which first waits on any running
 * load, so the model number it falls back to comes from loaded data.
 */
using System;
using System.Reactive;
using System.Reactive.Linq;
using Obroria.Internationalization;
using Obroria.Redux;
using Obroria.VeldeNex;
using Obroria.Redux.Actions.ErrorAlerts;
using Obroria.Redux.Actions.Loading;
using Obroria.Redux.Actions.ManageDurablePage;
using Obroria.Redux.Actions.R5BumperPage;
using StructuredLogging;

namespace Obroria.RobotCore.DashReplenishment
{
    /// <summary>
    /// Loads the registrations on sign-in; handles SetUpDashReplenishmentSelected: registers the product and reports the outcome.
    /// </summary>
    public class ReplenishableThingsSaga
    {
        private readonly IAppStoreForSagas _store;
        private readonly IDashReplenishmentRegistrar _registrar;
        private readonly IReplenishableThingRepository _repository;
        private readonly IStringProvider _stringProvider;
        private readonly IReplenishableThingLoader _loader;

        public ReplenishableThingsSaga(IAppStoreForSagas store, IDashReplenishmentRegistrar registrar, IReplenishableThingRepository repository, IStringProvider stringProvider, IReplenishableThingLoader loader)
        {
            _store = store;
            _loader = loader;
            _registrar = registrar;
            _repository = repository;
            _stringProvider = stringProvider;
        }

        public IObservable<Unit> Build()
        {
            // Once signed in, the registrations the cloud holds are loaded, so a registered product opens its management.
            return SagaHelpers.BuildSaga<Redux.Actions.Initialization.LoginSuccess>(_store, action => _loader.LoadReplenishableThings(_repository))
                .Merge(SagaHelpers.BuildSaga<SetUpDashReplenishmentSelected>(_store, async action =>
            {
                try
                {
                    _store.Dispatch(new LoadingStarted());
                    var replenishableThing = await _repository.GetReplenishableThing(action.ThingName);
                    // The action's model number wins. An empty one falls back to the stored
                    // thing's, which is null if neither the cloud nor a connected device supplied
                    // one.
                    await _registrar.RegisterDashReplenishment(action.ThingName, string.IsNullOrEmpty(action.BaseModelNumber) ? replenishableThing.ModelNumber : action.BaseModelNumber, _repository);
                    _store.Dispatch(new DashReplenishmentConnectedSuccess());
                }
                catch (Exception ex)
                {
                    StructuredLogger.Error($"Dash Replenishment set up of {action.ThingName} failed: {ex}");
                    // Any failure, including the exception the registrar throws for a failed
                    // registration, ends in the same localized error alert.
                    _store.Dispatch(new ShowErrorAlert(_stringProvider.GetString("dash_replenishment_error_title"), _stringProvider.GetString("dash_replenishment_error_description"), "icon_warning_critical"));
                }
                finally
                {
                    // Runs on success and failure alike, so the loading indicator started above
                    // always ends.
                    _store.Dispatch(new LoadingComplete());
                }
            }));
        }
    }
}
