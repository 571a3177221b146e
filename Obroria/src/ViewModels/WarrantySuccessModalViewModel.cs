/*
 * Drives the modal shown after a robot has been registered. The description text is rebuilt for
 * the current model type each time the store emits one, but only while CurrentModelTypeObservable
 * is subscribed. OkCommand closes the modal through a store action.
 */
using System;
using System.Reactive;
using System.Reactive.Linq;
using Obroria.VeldeNex;
using Obroria.RobotCore.Content;
using Obroria.RobotCore.Content.Models;
using Obroria.Redux;
using Obroria.Redux.Actions;
using ReactiveUI;

namespace Obroria.ViewModels
{
    public class WarrantySuccessModalViewModel : ReactiveObject
    {
        public ReactiveCommand<Unit, Unit> OkCommand;

        private string _registrationCompleteDescription;
        public string RegistrationCompleteDescription
        {
            get => _registrationCompleteDescription;
            set => this.RaiseAndSetIfChanged(ref _registrationCompleteDescription, value);
        }

        public IObservable<ModelType> CurrentModelTypeObservable { get; }

        public WarrantySuccessModalViewModel(IAppStore store, IStringNameForModelType stringNameForModelType)
        {
            OkCommand = ReactiveCommand.Create(() => store.Dispatch(new Obroria.Redux.Actions.RobotSettingsWarrantyPage.CloseSuccessModal()));

            // Uses the model-specific variant of the registration-complete text, so each product
            // type can show its own wording.
            CurrentModelTypeObservable = store.Observe(Projections.CurrentModelType)
                .Do(currentModelType =>
                {
                    RegistrationCompleteDescription =
                        stringNameForModelType.GetProductSpecificTextForModelType(
                            StringNameForModelType.StringName.RobotRegistrationCompleteDescription,
                            currentModelType);
                });
        }
    }
}
