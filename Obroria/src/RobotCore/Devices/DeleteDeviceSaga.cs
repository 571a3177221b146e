/*
 * Handles DeleteDeviceRequested by asking the API to delete the robot, as a factory reset when the
 * action says so. On success it removes the thing from local storage, clears cached product
 * details and dispatches DeleteDeviceSuccess. A false result or an exception shows a localized
 * error alert worded for the robot's model type. LoadingStarted and LoadingComplete bracket every
 * attempt.
 */
using System;
using System.Reactive;
using System.Text;
using StructuredLogging;
using Obroria.VeldeNex;
using Obroria.Internationalization;
using Obroria.Redux;
using Obroria.Redux.Actions.ConnectedDevices;
using Obroria.Redux.Actions.ErrorAlerts;
using Obroria.Redux.Actions.Loading;
using Obroria.RobotCore.Api;
using Obroria.RobotCore.Auth;
using Obroria.RobotCore.Content;
using Obroria.RobotCore.Content.Models;
using Obroria.RobotCore.Products;

namespace Obroria.RobotCore.Devices
{
    public class DeleteDeviceSaga
    {
        private readonly IAppStoreForSagas _store;
        private readonly IObroriaApi _obroriaApi;
        private readonly IStringNameForModelType _stringNameForModelType;
        private readonly IThingsService _thingsService;
        private readonly IProductService _productService;

        public DeleteDeviceSaga(IAppStoreForSagas appStoreForSagas, IObroriaApi obroriaApi, IStringNameForModelType stringNameForModelType, IThingsService thingsService, IProductService productService)
        {
            _store = appStoreForSagas;
            _obroriaApi = obroriaApi;
            _stringNameForModelType = stringNameForModelType;
            _thingsService = thingsService;
            _productService = productService;
        }

        public IObservable<Unit> Build()
        {
            var saga =
                SagaHelpers.BuildSaga<DeleteDeviceRequested>(_store, async action =>
                {
                    try
                    {
                        _store.Dispatch(new LoadingStarted());
                        var response = await _obroriaApi.DeleteRobot(action.ThingName, action.IsFactoryReset);
                        // Local cleanup runs only after the server confirms the deletion, so a
                        // failed request leaves the local thing and the product details in place.
                        if (response)
                        {
                            _thingsService.RemoveLocalThing(action.ThingName);
                            _productService.ClearProductDetails();
                            _store.Dispatch(new DeleteDeviceSuccess(action.IsFactoryReset));
                        }
                        else
                        {
                            ShowError(action.CurrentModelType);
                            StructuredLogger.Error($"Failed to remove durable {action.ThingName}");
                        }
                    }
                    catch (Exception e)
                    {
                        // An exception gets the same alert as a false result. Only the log line
                        // differs, because it includes the exception.
                        ShowError(action.CurrentModelType);
                        StructuredLogger.Error($"Failed to remove durable {action.ThingName} with exception: {e}");
                    }
                    finally
                    {
                        // Runs on success, failure and exception alike, so it pairs with the
                        // LoadingStarted above.
                        _store.Dispatch(new LoadingComplete());
                    }
                });

            return saga;
        }

        /// <summary>
        /// Builds the alert from the shared error title and from the remove-robot text chosen for
        /// the given model type.
        /// </summary>
        void ShowError(ModelType modelType)
        {
            var errorTitle = TranslateExtension.StringProviderService.GetString("error_dialog_title");
            var errorMessage = _stringNameForModelType.GetProductSpecificTextForModelType(StringNameForModelType.StringName.RemoveRobotText, modelType);
            _store.Dispatch(new ShowErrorAlert(errorTitle, errorMessage));
        }
    }
}
