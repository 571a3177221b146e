/*
 * Holds an end-user agreement for display: Initialize stores the agreement type and HTML content.
 * While the view model is active, a title is derived from the type through the string provider.
 * The title pipeline is only built in WhenActivated, so EulaTitle must not be read before the
 * first activation.
 */
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Obroria.Internationalization;
using Obroria.Utils;
using ReactiveUI;
using Obroria.ViewModels;

namespace Obroria.ViewModels
{
    public class EulaViewModel : ReactiveObject, IContainerInitializable<string, string>, IActivatableViewModel
    {
        private string _eulaContent;
        private ObservableAsPropertyHelper<string> _eulaTitle;
        private string _eulaType;

        public EulaViewModel(IStringProvider stringProvider)
        {
            this.WhenActivated(
                disposable =>
                {
                    // Each EulaType change is mapped to a localized string, and the helper is
                    // disposed with the activation, so each later activation builds a fresh one.
                    _eulaTitle = this.WhenAnyValue(vm => vm.EulaType)
                        .Select(eulaType => stringProvider.GetString(eulaType))
                        .ToProperty(
                            this,
                            vm => vm.EulaTitle)
                        .DisposeWith(disposable);
                });
        }

        public string EulaContent
        {
            get => _eulaContent;
            set => this.RaiseAndSetIfChanged(ref _eulaContent, value);
        }

        public string EulaTitle => _eulaTitle.Value;

        public string EulaType
        {
            get => _eulaType;
            set => this.RaiseAndSetIfChanged(ref _eulaType, value);
        }

        public void Initialize(string eulaType, string content)
        {
            EulaType = eulaType;
            // The viewport meta tag is prepended so the HTML renders at initial scale 1.0; the
            // content itself is not altered.
            EulaContent = "<meta name=\"viewport\" content=\"initial-scale=1.0\" />" + content;
        }

        readonly ViewModelActivator _activator = new ViewModelActivator();
        ViewModelActivator IActivatableViewModel.Activator => _activator;
    }
}
