/*
 * Shows an informational modal about one consumable of a product model. The constructor wires a
 * cancel command that dispatches a close action to the app store. Initialize fills the icon,
 * header and description from resource keys built from the model's description and the consumable
 * type.
 */
using ReactiveUI;
using System.Reactive;

using Obroria.VeldeNex;
using Obroria.Redux.Actions.ProductControl.Consumables;
using Obroria.RobotCore.Content.Models;
using Obroria.Internationalization;
using Obroria.Utils;
using Xamarin.Forms;

namespace Obroria.ViewModels
{
    public class ConsumableInformationViewModel : ReactiveObject, IContainerInitializable<ModelType, string>
    {
        public ReactiveCommand<Unit, Unit> CancelCommand;
        private IAppStore _store;
        private IStringProvider _stringProvider;

        private string _consumableTypeHeader;
        public string ConsumableTypeHeader
        {
            get => _consumableTypeHeader;
            set { this.RaiseAndSetIfChanged(ref _consumableTypeHeader, value); }
        }

        private string _consumableTypeDescription;
        public string ConsumableTypeDescription
        {
            get => _consumableTypeDescription;
            set { this.RaiseAndSetIfChanged(ref _consumableTypeDescription, value); }
        }

        private ImageSource _consumableTypeIcon;
        public ImageSource ConsumableTypeIcon
        {
            get => _consumableTypeIcon;
            set { this.RaiseAndSetIfChanged(ref _consumableTypeIcon, value); }
        }


        public ConsumableInformationViewModel(IAppStore store, IStringProvider stringProvider)
        {
            _store = store;
            _stringProvider = stringProvider;

            // Executing cancel only dispatches CloseConsumableInformationModal; the view model
            // keeps no open or closed state of its own.
            CancelCommand = ReactiveCommand.Create(() => _store.Dispatch(new CloseConsumableInformationModal()));
        }

        public new void Initialize(ModelType modelType, string consumableType)
        {
            // For description D and type T this gives the icon name illustration_D_T and the
            // string keys D_T_life_header and D_T_life_description; Xamarin.Forms' implicit string
            // conversion turns the icon name into an ImageSource.
            var modelName = modelType.GetDescription();

            ConsumableTypeIcon = (ImageSource)("illustration_" + modelName + "_" + consumableType);
            ConsumableTypeHeader = _stringProvider.GetString(modelName + "_" + consumableType + "_life_header");
            ConsumableTypeDescription = _stringProvider.GetString(modelName + "_" + consumableType + "_life_description");
        }
    }
}
