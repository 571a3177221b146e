/*
 * Holds the user guide URL, which raises change notifications when set. It also exposes a
 * read-only source path taken from an observable-backed helper field. The class implements
 * activation through an explicitly declared activator.
 */
using ReactiveUI;
using Obroria.Redux.Actions.Menu;
using System;

namespace Obroria.ViewModels
{
    public class UserGuideViewModel : ReactiveObject, IActivatableViewModel
    {
        ObservableAsPropertyHelper<string> _userGuideSourcePath;
        string _userGuideUrl;
        readonly ViewModelActivator _activator = new ViewModelActivator();
        ViewModelActivator IActivatableViewModel.Activator => _activator;
        public string UserGuideSourcePath => _userGuideSourcePath.Value;

        public string UserGuideUrl
        {
            get { return _userGuideUrl; }
            set { this.RaiseAndSetIfChanged(ref _userGuideUrl, value); }
        }
    }
}
