/*
 * Backs a modal that explains filter life for a product model. Initialize looks up two body
 * paragraphs keyed by the model's description, and the close command dispatches CloseFilterModal
 * to the store passed to the constructor.
 */
using ReactiveUI;
using System.Reactive;
using Obroria.VeldeNex;
using Obroria.Internationalization;
using Obroria.Redux.Actions.ProductControl;
using Obroria.RobotCore.Content.Models;
using Obroria.Utils;
using Xamarin.Forms;

namespace Obroria.ViewModels
{
    public class FilterInfoViewModel : ReactiveObject, IContainerInitializable<ModelType>
    {
        public ReactiveCommand<Unit, Unit> CloseModalCommand;
        private IStringProvider _stringProvider;

        string _filterLifeBody1;
        public string FilterLifeBody1
        {
            get => _filterLifeBody1;
            set { this.RaiseAndSetIfChanged(ref _filterLifeBody1, value); }
        }
        string _filterLifeBody2;
        public string FilterLifeBody2
        {
            get => _filterLifeBody2;
            set { this.RaiseAndSetIfChanged(ref _filterLifeBody2, value); }
        }

        public FilterInfoViewModel(IAppStore store, IStringProvider stringProvider)
        {
            _stringProvider = stringProvider;

            // Only this lambda holds the store; the class keeps no field for it.
            CloseModalCommand = ReactiveCommand.Create(() => store.Dispatch(new CloseFilterModal()));
        }

        public new void Initialize(ModelType modelType)
        {
            // For description D the keys are filter_life_body1_D and filter_life_body2_D; a
            // different model needs another Initialize call to refresh both strings.
            var modelName = modelType.GetDescription();
            FilterLifeBody1 = _stringProvider.GetString("filter_life_body1_"+ modelName);
            FilterLifeBody2 = _stringProvider.GetString("filter_life_body2_"+ modelName);
        }
    }
}
