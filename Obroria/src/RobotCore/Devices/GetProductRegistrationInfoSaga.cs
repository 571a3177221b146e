/*
 * Handles each RetrieveProductRegistrationInfo action by fetching the account's product
 * registration records from the API, picking the one that matches the action's serial number, and
 * dispatching it to the store. Loading actions bracket every run. The content view is hidden after
 * any non-null response, and shown as unavailable after a null response or any exception. The
 * chosen record is also kept in a public field.
 */
using System;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Threading;
using Obroria.VeldeNex;
using Obroria.Redux;
using Obroria.Redux.Actions.ErrorAlerts;
using Obroria.Redux.Actions.Loading;
using Obroria.Redux.Actions.ProductControlPage;
using Obroria.Redux.Actions.RobotSettingsWarrantyPage;
using Obroria.RobotCore.Api;
using Obroria.RobotCore.Api.Client.Models;

namespace Obroria.RobotCore.Devices
{
    public class GetProductRegistrationInfoSaga
    {
        private readonly IAppStoreForSagas _appStoreForSagas;
        private readonly IObroriaApi _obroriaApi;
        /// <summary>
        /// Starts as an empty record and is replaced on each run that receives a non-empty record
        /// list. It becomes null when no record matches the serial number.
        /// </summary>
        public ProductRegistrationInfo _productRegistrationRecord = new ProductRegistrationInfo();

        public GetProductRegistrationInfoSaga(
            IAppStoreForSagas appStoreForSagas,
            IObroriaApi obroriaApi)
        {
            _appStoreForSagas = appStoreForSagas;
            _obroriaApi = obroriaApi;
        }

        /// <summary>
        /// Call product registration api and send info to app store
        /// </summary>
        public IObservable<Unit> Build()
        {
            IObservable<Unit> retrieveProductRegistrationInfoSaga = _appStoreForSagas.BuildSaga<RetrieveProductRegistrationInfo>(async (state, action) =>
            {
                try
                {
                    _appStoreForSagas.Dispatch(new LoadingStarted());

                    // The request is cancelled if it has not finished after 30 seconds; a
                    // cancellation that surfaces as an exception is handled by the catch below.
                    CancellationTokenSource cancellationToken = new CancellationTokenSource();
                    cancellationToken.CancelAfter(TimeSpan.FromSeconds(30));
                    GetProductRegistrationInfoResponse registrationInfoResponse = await _obroriaApi.GetProductRegistrationInfo(cancellationToken.Token);

                    if (registrationInfoResponse != null)
                    {
                        if (registrationInfoResponse.ProductRegistrationRecords != null && registrationInfoResponse.ProductRegistrationRecords.Length > 0)
                        {
                            // Among records with the action's serial number, the one with the
                            // greatest AssetId wins, so records with AssetIds 3 and 7 yield the
                            // one with 7. With no match, FirstOrDefault gives null, and that null
                            // is stored and dispatched.
                            _productRegistrationRecord = registrationInfoResponse
                               .ProductRegistrationRecords
                               .Where(p => p.SerialNumber == action.SerialNumber)
                               .OrderByDescending(x => x.AssetId)
                               .FirstOrDefault();

                            _appStoreForSagas.Dispatch(new ProductRegistrationInfoRetrieved(_productRegistrationRecord));
                        }

                        // Runs for any non-null response, including one whose record list is null
                        // or empty, in which case no record is dispatched.
                        _appStoreForSagas.Dispatch(new HideUnableToRetrieveContentView());
                    }
                    else
                    {
                        StructuredLogging.StructuredLogger.Error("Unable to retrieve product registration data. GetProductRegistrationInfo response was null.");
                        _appStoreForSagas.Dispatch(new ShowUnableToRetrieveContentView());
                    }
                }
                catch (Exception )
                {
                    StructuredLogging.StructuredLogger.Error($"Error retrieving the product registration data.");
                    _appStoreForSagas.Dispatch(new ShowUnableToRetrieveContentView());
                }
                finally
                {
                    // Placed in finally so every LoadingStarted is paired with LoadingComplete,
                    // whether the call succeeds, returns null or throws.
                    _appStoreForSagas.Dispatch(new LoadingComplete());
                }
            });

            return retrieveProductRegistrationInfoSaga;
        }
    }
}
