/*
 * View model for an offline screen in product control: retry forces a fresh MQTT connection and
 * then resyncs things, and the retry's running state is pushed to the store as LoadingStarted and
 * LoadingComplete actions instead of being bound directly. The error title is set in Initialize
 * from the model type.
 */
using System;
using System.Reactive;
using System.Reactive.Linq;
using Obroria.VeldeNex;
using Obroria.Mqtt;
using Obroria.Redux.Actions.LandingPage;
using Obroria.Redux.Actions.Loading;
using Obroria.Redux.Actions.SupportProductSelectedPage;
using Obroria.RobotCore.Content;
using Obroria.RobotCore.Content.Models;
using Obroria.RobotCore.Devices;
using Obroria.Utils;
using ReactiveUI;
using ReactiveUI.SourceGenerators;

namespace Obroria.ViewModels
{
    public partial class ProductControlOfflineViewModel : ReactiveObject, IContainerInitializable<ModelType>
    {
        public ReactiveCommand<Unit, Unit> ContactUsCommand;
        public ReactiveCommand<Unit, bool> RetryCommand;

        public IObservable<bool> IsLoadingVisibleObservable { get; }
        readonly IStringNameForModelType _stringNameForModelType;
        /// <summary>
        /// Generated into an ErrorTitle property with change notification; null until Initialize.
        /// </summary>
        [Reactive] string _errorTitle;

        public ProductControlOfflineViewModel(IAppStore store, IStringNameForModelType stringNameForModelType, IThingsService thingsService, IMqttService mqttService)
        {
            _stringNameForModelType = stringNameForModelType;

            ContactUsCommand = ReactiveCommand.Create(
                execute: () => store.Dispatch(new ContactUsSelected()));

            // In this case, we want to return true if the Things Sync succeeds (if we get past the Mqtt connection)
            // and we want to return the value of the bool after executing Mqtt Connection Failure Tracking
            RetryCommand = ReactiveCommand.CreateFromTask(
                execute: async () =>
                {
                    try
                    {
                        // Any exception from the refresh makes the retry return false and skips
                        // the sync entirely.
                        await mqttService.ForceRefreshMqttConnection();
                    }
                    catch (Exception)
                    {
                        return false;
                    }
                    // The result of the sync becomes the command's result.
                    return await thingsService.SyncThingsAndSubscribe();
                });

            IsLoadingVisibleObservable = RetryCommand.IsExecuting;
            // Each change of the executing state dispatches LoadingStarted when a retry begins and
            // LoadingComplete when it ends.
            IsLoadingVisibleObservable.Do(IsExecuting =>
            {
                if (IsExecuting)
                {
                    store.Dispatch(new LoadingStarted());
                }
                else
                {
                    store.Dispatch(new LoadingComplete());
                }
            }).Subscribe();
            // Dispatched once at construction, independent of any retry.
            store.Dispatch(new LoadingComplete());
        }

        public void Initialize(ModelType modelType)
        {
            ErrorTitle= _stringNameForModelType.GetProductSpecificTextForModelType(StringNameForModelType.StringName.GeneralRobotOfflineErrorTitle, modelType);
        }
    }
}
