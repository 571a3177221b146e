/*
 * Handles each RegisterRobotSelected action by sending the product's thing name, model, serial
 * number, purchase date and location to the registration API. On success it either shows the
 * success modal with the registered details or reports the registration as succeeded, depending on
 * the action's ShowSuccessModal flag. On failure or exception it shows an error alert whose text
 * depends on whether the product was already registered. Loading actions bracket each run.
 */
using System;
using System.Reactive;
using Obroria.VeldeNex;
using static Obroria.Internationalization.TranslateExtension;
using Obroria.Redux;
using Obroria.Redux.Actions.ErrorAlerts;
using Obroria.Redux.Actions.Loading;
using Obroria.Redux.Actions.RobotPairingWarrantyPage;
using Obroria.Redux.Actions.RobotSettingsWarrantyPage;
using Obroria.RobotCore.Api;
using Obroria.RobotCore.Api.Client.Models;
using Obroria.RobotCore.Content;
using Obroria.RobotCore.Content.Models;

namespace Obroria.RobotCore.Devices
{
    public class RegisterDeviceSaga
    {
        /// <summary>
        /// A failed registration with this HTTP status is reported as AlreadyRegistered rather than
        /// as a general failure.
        /// </summary>
        private const int UnprocessableEntityStatusCode = 422;

        private readonly IAppStoreForSagas _store;
        private readonly IObroriaApi _obroriaApi;
        private readonly IStringNameForModelType _stringNameForModelType;

        public RegisterDeviceSaga(
            IAppStoreForSagas appStoreForSagas,
            IObroriaApi obroriaApi,
            IStringNameForModelType stringNameForModelType)
        {
            _store = appStoreForSagas;
            _obroriaApi = obroriaApi;
            _stringNameForModelType = stringNameForModelType;
        }

        /// <summary>
        /// Call Register Device method and send info to the store
        /// </summary>
        public IObservable<Unit> Build()
        {
            IObservable<Unit> registerDeviceSaga = _store.BuildSaga<RegisterRobotSelected>(async (state, action) =>
            {
                try
                {
                    _store.Dispatch(new LoadingStarted());

                    var payload = new RegisterProductPayload
                    {
                        ThingName = action.ThingName,
                        ModelNumber = action.ModelNumber,
                        SerialNumber = action.SerialNumber,
                        DatePurchased = action.DatePurchased,
                        PurchaseLocation = action.PurchaseLocation,
                    };

                    ApiClientResult result = await _obroriaApi.RegisterProduct(payload);

                    // The record shown in the modal is built from the payload, so it carries no
                    // ThingName. It is sent in the same ProductRegistrationInfoRetrieved action
                    // the retrieval saga uses, and dispatched before the modal action.
                    if (result.IsSuccess && action.ShowSuccessModal)
                    {
                        var productRegistrationInfo = new ProductRegistrationInfo
                        {
                            ModelNumber = payload.ModelNumber,
                            SerialNumber = payload.SerialNumber,
                            DatePurchased = payload.DatePurchased,
                            PurchaseLocation = payload.PurchaseLocation,
                        };
                        _store.Dispatch(new ProductRegistrationInfoRetrieved(productRegistrationInfo));
                        _store.Dispatch(new Redux.Actions.RobotSettingsWarrantyPage.ShowSuccessModal());
                    }
                    else if (result.IsSuccess )
                    {
                        // Without the modal, only the thing name and model number are reported.
                        _store.Dispatch(new ProductRegistrationSucceeded(action.ThingName, action.ModelNumber));
                    }
                    else
                    {
                        // For example, a 422 response maps to AlreadyRegistered, while 400 or 500
                        // map to General.
                        var code = (int)result.StatusCode == UnprocessableEntityStatusCode
                            ? ProductRegistrationErrorCode.AlreadyRegistered
                            : ProductRegistrationErrorCode.General;

                        ShowErrorMessage(code, action.ModelType);
                    }
                }
                catch (Exception)
                {
                    // Any exception, including one thrown by the API call, gets the general error
                    // text because no status code is available.
                    ShowErrorMessage(ProductRegistrationErrorCode.General, action.ModelType);
                }
                finally
                {
                    // Runs after every branch, so LoadingComplete follows LoadingStarted even when
                    // an error alert was shown.
                    _store.Dispatch(new LoadingComplete());
                }
            });

            return registerDeviceSaga;
        }

        /// <summary>
        /// Chooses the alert text by error code. AlreadyRegistered uses model-specific strings that
        /// match the product type, and every other code uses the generic registration error
        /// strings. Either way, the alert carries the critical warning icon.
        /// </summary>
        private void ShowErrorMessage(ProductRegistrationErrorCode code, ModelType modelType)
        {
            string title;
            string message;

            if (code == ProductRegistrationErrorCode.AlreadyRegistered)
            {
                title = _stringNameForModelType.GetProductSpecificTextForModelType(StringNameForModelType.StringName.RegisterRobotErrorTitle, modelType);
                message = _stringNameForModelType.GetProductSpecificTextForModelType(StringNameForModelType.StringName.RegisterRobotErrorBody, modelType);
            }
            else
            {
                title = StringProviderService.GetString("registration_error_title");
                message  = StringProviderService.GetString("registration_error_body");
            }
            _store.Dispatch(new ShowErrorAlert(title, message, "icon_warning_critical"));
        }
    }
}
