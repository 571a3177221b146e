/*
 * Builds the settings page address from the DRS token of the current replenishable thing and
 * watches the pages the view finishes loading. When a loaded URL contains BAD_LWA_TOKEN, it asks
 * the loader to reload things through the repository. Initialize loads the thing by id. Activation
 * ties SettingsPageUrl to that thing's token, so SettingsPageUrl can only be read after
 * activation, when its helper exists.
 */
using System.Reactive.Linq;
using System.Reactive.Disposables;
using Obroria.RobotCore.DashReplenishment;
using Obroria.Utils;
using ReactiveUI;

namespace Obroria.Ui.DashReplenishment
{
    public class ManageDashReplenishmentSettingsViewModel : ReactiveObject, IActivatableViewModel, IContainerInitializable<string>
    {
        readonly ViewModelActivator _activator = new ViewModelActivator();
        ViewModelActivator IActivatableViewModel.Activator => _activator;

        private readonly IReplenishableThingRepository _replenishableThingRepository;
        private readonly IReplenishableThingLoader _replenishableThingLoader;

        private ReplenishableThing _replenishableThing;
        public ReplenishableThing ReplenishableThing
        {
            get => _replenishableThing;
            set => this.RaiseAndSetIfChanged(ref _replenishableThing, value);
        }

        private ObservableAsPropertyHelper<string> _settingsPageUrl;
        public string SettingsPageUrl => _settingsPageUrl.Value;

        public ManageDashReplenishmentSettingsViewModel(IReplenishableThingRepository replenishableThingRepository, IReplenishableThingLoader replenishableThingLoader)
        {
            _replenishableThingRepository = replenishableThingRepository;
            _replenishableThingLoader = replenishableThingLoader;
            this.WhenActivated(disposable =>
            {
                // Each token value produces a new address, which the page binding loads. The
                // helper is disposed on deactivation and created again on the next activation.
                _settingsPageUrl = this.WhenAnyValue(vm => vm.ReplenishableThing.DrsToken)
                                       .Select(t => $"https://drs-web.amazon.com/settings?access_token={t}")
                                       .ToProperty(this, vm => vm.SettingsPageUrl)
                                       .DisposeWith(disposable);
            });
        }

        /// <summary>
        /// The page calls this after every navigation. Only a final URL containing BAD_LWA_TOKEN
        /// triggers a reload; any other URL is ignored.
        /// </summary>
        public void SettingsPageLoaded(string finalUrl)
        {
            if (finalUrl.Contains("BAD_LWA_TOKEN"))
            {
                _replenishableThingLoader.LoadReplenishableThings(_replenishableThingRepository);
            }
        }

        /// <summary>
        /// Because this is async void, the caller gets control back before the thing is assigned
        /// and cannot observe failures. The address updates through WhenAnyValue once the
        /// assignment happens.
        /// </summary>
        public async void Initialize(string thingId)
        {
            ReplenishableThing = await _replenishableThingRepository.GetReplenishableThing(thingId);
        }
    }
}
