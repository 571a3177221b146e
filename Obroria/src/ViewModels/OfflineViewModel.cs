/*
 * View model for an offline screen: it offers contact-us and retry commands, derives loading,
 * spinner and error-message visibility from whether a retry is running, and fills its error title
 * in Initialize from the model type.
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
    public partial class OfflineViewModel : ReactiveObject, IContainerInitializable<ModelType>
    {
        public ReactiveCommand<Unit, Unit> ContactUsCommand;
        public ReactiveCommand<Unit,bool> RetryCommand;

        readonly IStringNameForModelType _stringNameForModelType;
        /// <summary>
        /// The source generator turns this field into an ErrorTitle property that raises change
        /// notifications; it stays null until Initialize runs.
        /// </summary>
        [Reactive] string _errorTitle;

        public IObservable<bool> MainLoadingSpinnerIsNotVisibleObservable { get; }
        public IObservable<bool> IsErrorMessageVisibleObservable { get; }
        public IObservable<bool> IsLoadingVisibleObservable { get; }

        public OfflineViewModel(IAppStore store, IStringNameForModelType stringNameForModelType,
            IThingsService thingsService, IMqttService mqttService)
        {
            _stringNameForModelType = stringNameForModelType;

            ContactUsCommand = ReactiveCommand.Create(
                execute: () => store.Dispatch(new ContactUsSelected()));

            // In this case, we want to return true if the Things Sync succeeds (if we get past the Mqtt connection)
            // and we want to return the value of the bool after executing Mqtt Connection Failure Tracking
            RetryCommand = ReactiveCommand.CreateFromTask(
                execute:  async () =>
                {
                    // The counter goes up once per retry, before the sync starts, even if the sync
                    // later fails.
                    mqttService.AttemptConnection += 1;
                    return await thingsService.SyncThingsAndSubscribe();
                });
            // IsExecuting is true while a retry runs; the two observables below are its inverse,
            // so the error message and the spinner-not-visible flag are both true whenever no
            // retry is running.
            IsLoadingVisibleObservable = RetryCommand.IsExecuting;
            MainLoadingSpinnerIsNotVisibleObservable = IsLoadingVisibleObservable.Select(visible => !visible);

            IsErrorMessageVisibleObservable = IsLoadingVisibleObservable.Select(loading => !loading);
            // Tells the store loading is done once the view model is built.
            store.Dispatch(new LoadingComplete());
        }

        public void Initialize(ModelType modelType)
        {
            ErrorTitle = _stringNameForModelType.GetProductSpecificTextForModelType(StringNameForModelType.StringName.GeneralRobotOfflineErrorTitle, modelType);
        }
    }
}
