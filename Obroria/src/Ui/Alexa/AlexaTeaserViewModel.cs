/*
 * Drives the Alexa teaser screen. It queries the robot API for the Alexa skill status and skill
 * info, tracks a connecting flag, and exposes back, skip and connect commands that forward to the
 * app store or the skill connector. The constructor starts ConnectToAlexa at once, while the
 * commands and the button-text property are built only when the view activates and are disposed
 * with it. ConnectToAlexa feeds the repository's Alexa status and records the skill id that
 * InstallOrConnectCommand later passes on. It also dispatches a Connected action when the
 * repository reports Alexa as enabled.
 */
using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;
using System.Reactive;
using Obroria.Internationalization;
using ReactiveUI;
using Obroria.RobotCore.Pairing;
using Obroria.RobotCore.Api;
using Obroria.VeldeNex;
using Obroria.Redux;
using System.Threading.Tasks;
using Obroria.RobotCore.Api.Client.Models;
using StructuredLogging;
using Obroria.RobotCore.DashReplenishment;

namespace Obroria.Ui.Alexa
{
    public class AlexaTeaserViewModel : ReactiveObject, IActivatableViewModel
    {
        private readonly ViewModelActivator _activator = new ViewModelActivator();
        ViewModelActivator IActivatableViewModel.Activator => _activator;

        public ReactiveCommand<Unit, Unit> BackCommand;
        public ReactiveCommand<Unit, Unit> SkipCommand;
        public ReactiveCommand<Unit, Unit> InstallOrConnectCommand;

        ObservableAsPropertyHelper<string> _installOrConnectButtonText;
        ObservableAsPropertyHelper<bool> _isAlexaAppInstalled;

        private bool _isConnecting = false;
        public bool IsConnecting
        {
            get => _isConnecting;
            set => this.RaiseAndSetIfChanged(ref _isConnecting, value);
        }

        private string _thingName = string.Empty;
        public string ThingName
        {
            get => _thingName;
            set => this.RaiseAndSetIfChanged(ref _thingName, value);
        }
        /// <summary>
        /// ThingName is updated as a side effect of Do, so it changes only while something
        /// subscribes to this observable.
        /// </summary>
        public IObservable<string> CurrentThingNameObservable { get; set; }

        private string _modelNumber = string.Empty;
        public string ModelNumber
        {
            get => _modelNumber;
            set => this.RaiseAndSetIfChanged(ref _modelNumber, value);
        }
        public bool PresentDrsNext { get; set; }
        public bool ShowSkipButton { get; set; }

        private bool _userEnrolled = false;
        public bool UserEnrolled
        {
            get => _userEnrolled;
            set => this.RaiseAndSetIfChanged(ref _userEnrolled, value);
        }

        private string _skillId;
        public string SkillId
        {
            get => _skillId;
            set => this.RaiseAndSetIfChanged(ref _skillId, value);
        }

        /// <summary>
        /// Readable only after activation has assigned the helper, since the field starts unset.
        /// </summary>
        public string InstallOrConnectButtonText => _installOrConnectButtonText.Value;
        public bool IsAlexaAppInstalled => _isAlexaAppInstalled.Value;

        IAppStore _store;
        IObroriaApi _api;
        IReplenishableThingRepository _replenishableThingRepository;

        /// <summary>
        /// Result of ConnectToAlexa: skillInfo is null when the lookup failed, and connected
        /// mirrors the repository's AlexaEnabled flag at the time of return.
        /// </summary>
        public class AlexaInfo
        {
            public AlexaSkillInfoResult skillInfo;
            public bool connected;
        }

        public AlexaTeaserViewModel(IAppStore store, IStringProvider stringProvider, 
            IAlexaSkillConnector alexaSkillConnector,IObroriaApi api, IReplenishableThingRepository replenishableThingRepository)
        {
            _store = store;
            _api = api;
            _replenishableThingRepository = replenishableThingRepository;

            CurrentThingNameObservable = _store.Observe(Projections.ThingNameForRobot)
            .Do(thingName => ThingName = thingName);

            // Started here without awaiting, so its IsConnecting changes and any Connected
            // dispatch run independently of view activation.
            var alexaSkillCheck = ConnectToAlexa();

            alexaSkillCheck
                .ToObservable()
                .ObserveOn(RxApp.MainThreadScheduler);

            this.WhenActivated(disposable =>
            {
                BackCommand = ReactiveCommand
                .Create(() => {
                    store.Dispatch(new Redux.Actions.Alexa.BackSelected());
                }).DisposeWith(disposable);

                // WhenAnyValue emits the current IsConnecting immediately, so the label is correct
                // even if the check finished before activation.
                _installOrConnectButtonText = this
                .WhenAnyValue(vm => vm.IsConnecting)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Select(isConnecting =>
                {
                    if(isConnecting)
                    {
                        return stringProvider.GetString("alexa_teaser_connecting");
                    }
                    else
                    {
                        return stringProvider.GetString("alexa_teaser_connect_button");
                    }
                })
                .ToProperty(this, vm => vm.InstallOrConnectButtonText)
                .DisposeWith(disposable);

                InstallOrConnectCommand = ReactiveCommand
                .Create(() =>
                {
                     // SkillId stays null until ConnectToAlexa has read the skill info
                     // successfully.
                     alexaSkillConnector.ConnectAlexaSkill(SkillId);
                })
                .DisposeWith(disposable);


                // ThingName and ModelNumber are read when the command runs, not when it is
                // created.
                SkipCommand = ReactiveCommand
                .Create(() => store.Dispatch(new Redux.Actions.Alexa.SkipSelected(ThingName, ModelNumber)))
                .DisposeWith(disposable);
            });

        }

        public async Task<AlexaInfo> ConnectToAlexa()
        {
            IsConnecting = true;

            AlexaSkillInfoResult skillInfo = null;
            try
            {
                // The status is loaded first; if this throws, the skill info request is skipped
                // and SkillId keeps its previous value.
                await _replenishableThingRepository.LoadingAlexaSkillStatus(_api.GetAlexaSkillStatus());
                skillInfo = await _api.GetAlexaSkillInfo();
                SkillId = skillInfo.SkillId;
            }
            catch (Exception e)
            {
                StructuredLogger.Warn("Error: Unable to get alexa linked status");
                StructuredLogger.Error(e.Message);
                StructuredLogger.Error(e.StackTrace);
            }
            finally
            {
                // Reset in finally so the button label returns to the connect text whether or not
                // the calls failed.
                IsConnecting = false;
            }

            // Checked after the try block, so even a failed lookup still dispatches Connected if
            // the repository already reports Alexa as enabled.
            if (_replenishableThingRepository.AlexaEnabled)
            {
                _store.Dispatch(new Redux.Actions.Alexa.Connected(PresentDrsNext, ThingName, ModelNumber));
            }

            var result = new AlexaInfo()
            {
                skillInfo = skillInfo,
                connected = _replenishableThingRepository.AlexaEnabled
            };
            return result;
        }

    }
}
