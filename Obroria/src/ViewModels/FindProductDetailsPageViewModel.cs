/*
 * Exposes one command that dispatches OkFoundItSelected, carrying whether the page was opened from
 * manual entry.
 */
using ReactiveUI;
using System.Reactive;
using Obroria.VeldeNex;
using Obroria.Redux.Actions.FindProductDetailsPage;

namespace Obroria.ViewModels
{
    public class FindProductDetailsPageViewModel : ReactiveObject
    {
        public ReactiveCommand<Unit, Unit> FoundProductDetailsCommand;
        private bool _isInitializedFromManualEntry = false;

        public FindProductDetailsPageViewModel(IAppStore appStore)
        {
            // The lambda reads the field when it runs, so an Initialize call after construction
            // still takes effect; without one the flag stays false.
            FoundProductDetailsCommand = ReactiveCommand.Create(() => appStore.Dispatch(new OkFoundItSelected(_isInitializedFromManualEntry)));
        }

        public void Initialize(bool isInitializedFromManualEntry)
        {
            _isInitializedFromManualEntry = isInitializedFromManualEntry;
        }
    }
}
