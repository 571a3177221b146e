using System.Reactive;
using System.Reactive.Linq;
using ReactiveUI;
using System.Reactive.Disposables;
using Obroria.VeldeNex;
using Obroria.Internationalization;
using Obroria.Redux.Actions.DashReplenishment;
using Obroria.Redux.States;

namespace Obroria.Ui.DashReplenishment
{
    public class DashReplenishmentSuccessViewModel : ReactiveObject, IActivatableViewModel
    {
        public ReactiveCommand<Unit, Unit> NextCommand;
        
        private readonly ViewModelActivator _activator = new ViewModelActivator();

        private bool _nextButtonIsDoneButton;
        ViewModelActivator IActivatableViewModel.Activator => _activator;

        public bool NextButtonIsDoneButton
        {
            get => _nextButtonIsDoneButton;
            set => this.RaiseAndSetIfChanged(ref _nextButtonIsDoneButton, value);
        }

        private ObservableAsPropertyHelper<string> _nextCommandLabel;
        public string NextCommandLabel => _nextCommandLabel.Value;

        public DashReplenishmentSuccessViewModel(IAppStore store, IStringProvider stringProvider)
        {
            // Both members below are built once here, so they exist before the view binds to them.
            // WhenAnyValue emits the current flag at once, so the label is set on construction
            // and follows later changes. True picks the done string, false the next string.
            _nextCommandLabel = this
                .WhenAnyValue(vm => vm.NextButtonIsDoneButton)
                .Select(isDoneButton => stringProvider.GetString(isDoneButton ? "dash_replenishment_success_done_button" : "dash_replenishment_success_next_button"))
                .ToProperty(this, vm => vm.NextCommandLabel);

            // Each press dispatches one NextSelected to the store.
            NextCommand = ReactiveCommand
                .Create(() =>
                {
                    store.Dispatch(new NextSelected());
                });
        }
    }
}
