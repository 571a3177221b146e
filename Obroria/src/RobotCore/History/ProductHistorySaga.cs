/*
 * Answers each ProductHistoryRequested action with one ProductHistoryReceived that bundles every
 * fetched part. The fetches run one after another: clean history, then either clean cycles or
 * commands, then lifetimes. Any exception in any of them discards the parts already fetched and
 * dispatches ProductHistoryRequestFailed instead, so a result is never partial.
 */
using System;
using System.Reactive;
using System.Threading.Tasks;
using Obroria.Redux;
using Obroria.Redux.Actions.ProductControlHistory;
using Obroria.Redux.Actions.StateHolderTesting;
using Obroria.RobotCore.Api;
using Obroria.RobotCore.Api.Client.Models;
using Obroria.RobotCore.Content.Models;
using Obroria.Utils;
using Obroria.VeldeNex;
using StructuredLogging;

namespace Obroria.RobotCore.History
{
    /// <summary>
    /// Handles ProductHistoryRequested: gathers the products' clean history, their commands (robots)
    /// or clean cycles (CrossWave), and their lifetime totals, then reports them together.
    /// </summary>
    public class ProductHistorySaga
    {
        private readonly IAppStoreForSagas _store;
        private readonly IProductHistoryService _productHistoryService;
        private readonly IObroriaApi _obroriaApi;

        public ProductHistorySaga(IAppStoreForSagas store, IProductHistoryService productHistoryService, IObroriaApi obroriaApi)
        {
            _store = store;
            _productHistoryService = productHistoryService;
            _obroriaApi = obroriaApi;
        }

        public IObservable<Unit> Build()
        {
            return SagaHelpers.BuildSaga<ProductHistoryRequested>(_store, async action =>
            {
                try
                {
                    var cleanHistory = await _productHistoryService.GetProductCleanHistoryResult(action.ThingNames, action.StartDate, action.EndDate);
                    // Exactly one of these two stays null in the result, chosen by model type, so
                    // readers of ProductHistoryResult must expect that.
                    RobotCommandHistory commands = null;
                    CrosswaveCleanCyclesResult cleanCycles = null;
                    // Only the two CrossWave models take the clean-cycle path. Every other model
                    // type falls to robot commands.
                    if (action.ModelType == ModelType.CrossWave3 || action.ModelType == ModelType.CrossWaveX7)
                    {
                        // This endpoint takes the thing names as one comma-separated string and
                        // the dates as epoch milliseconds; for example, things A and B become
                        // "A,B".
                        cleanCycles = await _obroriaApi.GetCrosswaveCleanCycles(string.Join(",", action.ThingNames),
                            DateUtils.ConvertDateTimeToMilliseconds(action.StartDate, false), DateUtils.ConvertDateTimeToMilliseconds(action.EndDate, false));
                    }
                    else
                    {
                        commands = await _productHistoryService.GetRobotCommandHistory(action.ThingNames, action.StartDate, action.EndDate);
                    }

                    // Lifetimes take no date range, so they are not limited to the requested
                    // period.
                    var lifetimes = await _productHistoryService.GetProductLifetimeResult(action.ThingNames);
                    _store.Dispatch(new ProductHistoryReceived(new ProductHistoryResult(cleanHistory, commands, lifetimes, cleanCycles)));
                }
                catch (Exception ex)
                {
                    // ThingNames may be null here, and the empty list keeps string.Join from
                    // throwing inside the handler.
                    StructuredLogger.Warn($"Product history of {string.Join(",", action.ThingNames ?? new System.Collections.Generic.List<string>())} could not be retrieved: {ex.Message}");
                    _store.Dispatch(new ProductHistoryRequestFailed());
                }
            });
        }
    }
}
