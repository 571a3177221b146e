/*
 * Shows one day's cleaning sessions for a single robot: each session's summary, the commands
 * issued during it and its map. After Initialize supplies the day, a device emitted by
 * CurrentDeviceObservable to a subscriber triggers a fetch of that day's session history, and each
 * session's map files are downloaded and translated into a MappedSession. The session at
 * _currentSession then fills the summary, command list and map properties. Previous and Next
 * commands move _currentSession through _sessionsList and refill the same properties, which views
 * observe through RaiseAndSetIfChanged. Back dispatches a close action to the app store.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading.Tasks;
using Obroria.VeldeNex;
using Obroria.Internationalization;
using Obroria.Redux;
using Obroria.Redux.Actions.ProductControl.Mapping;
using Obroria.RobotCore.Api.Client.Models;
using Obroria.RobotCore.Content.Models;
using Obroria.RobotCore.History.v3;
using Obroria.RobotCore.Models;
using Obroria.RobotCore.Models.Mapping;
using Obroria.RobotCore.Mqtt.Translators.MappingTranslators;
using DynamicData.Binding;
using Obroria.RobotCore.Devices;
using Obroria.RobotCore.History;
using Obroria.RobotCore.User;
using Obroria.Ui.Landing;
using Obroria.Ui.Models;
using Obroria.Utils;
using ReactiveUI;
using Xamarin.Essentials;
using Xamarin.Forms;
using static Obroria.RobotCore.Api.Client.Models.ProductSessionHistoryResult.ProductSessionHistoryDaysResult.SessionDay;
using static Obroria.RobotCore.Api.Client.Models.RobotCommandHistory;

namespace Obroria.Ui.ProductControlV2.Products.Mapping
{
    public class MappingHistoryDetailViewModel : ReactiveObject
    {
        private IProductHistoryService _productHistoryService;
        private IProductController _productController;
        private IThingsService _thingsService;
        private readonly IStringProvider _stringProvider;
        private readonly IAppStore _appStore;
        private readonly IUserService _userService;
        private readonly IXamarinFormsDevice _xamarinFormsDevice;
        private readonly MappingTranslator _translator;

        public IObservable<ConnectedDevice> CurrentDeviceObservable { get; }

        public IObservable<bool> IsLoading { get; }
        
        public ReactiveCommand<Unit, Unit> BackCommand;
        public ReactiveCommand<Unit, Unit> PreviousSessionCommand;
        public ReactiveCommand<Unit, Unit> NextSessionCommand;

        /// <summary>
        /// Set only by Initialize. Its Date string is shown as CurrentDate and is parsed to bound
        /// the history query, so Initialize must run before the device observable first emits.
        /// </summary>
        private ProductHistoryDay _dayHistory;
        /// <summary>
        /// Keeps the history request to one successful run per instance. It becomes true once the
        /// service call returns, even with a null result, so later device emissions skip the fetch.
        /// If the call throws, it stays false and the next emission tries again.
        /// </summary>
        private bool _commandHistoryDataRetrieved;

        private MapUpdateData _mapUpdateData;
        public MapUpdateData MapUpdateData
        {
            get => _mapUpdateData;
            set => this.RaiseAndSetIfChanged(ref _mapUpdateData, value);
        }

        private MapLocationData _dockLocationData;
        public MapLocationData DockLocationData
        {
            get => _dockLocationData;
            set => this.RaiseAndSetIfChanged(ref _dockLocationData, value);
        }

        private MapLocationData _robotLocationData;
        public MapLocationData RobotLocationData
        {
            get => _robotLocationData;
            set => this.RaiseAndSetIfChanged(ref _robotLocationData, value);
        }

        private MapCleaningPathData _cleaningPathData;
        public MapCleaningPathData CleaningPathData
        {
            get => _cleaningPathData;
            set => this.RaiseAndSetIfChanged(ref _cleaningPathData, value);
        }

        private MapAreaListData _areaListData;
        public MapAreaListData AreaListData
        {
            get => _areaListData;
            set => this.RaiseAndSetIfChanged(ref _areaListData, value);
        }

        private List<CleaningCommand> _commandsList;
        public List<CleaningCommand> CommandsList
        {
            get => _commandsList;
            set => this.RaiseAndSetIfChanged(ref _commandsList, value);
        }

        private ConnectedDevice _currentDevice;
        public ConnectedDevice CurrentDevice
        {
            get => _currentDevice;
            set => this.RaiseAndSetIfChanged(ref _currentDevice, value);
        }

        private DurableDataCarouselItem _sessionSummary;
        public DurableDataCarouselItem SessionSummary
        {
            get => _sessionSummary;
            set => this.RaiseAndSetIfChanged(ref _sessionSummary, value);
        }

        private string _currentDate;
        public string CurrentDate
        {
            get => _currentDate;
            set => this.RaiseAndSetIfChanged(ref _currentDate, value);
        }

        private string _currentSessionText;
        public string CurrentSessionText
        {
            get => _currentSessionText;
            set => this.RaiseAndSetIfChanged(ref _currentSessionText, value);
        }
        private string _currentSessionMode;

        public string CurrentSessionMode
        {
            get { return _currentSessionMode; }
            set => this.RaiseAndSetIfChanged(ref _currentSessionMode, value);
        }

        private bool _hasPreviousSession;
        public bool HasPreviousSession
        {
            get => _hasPreviousSession; 
            set => this.RaiseAndSetIfChanged(ref _hasPreviousSession, value);
        }
        private bool _hasNextSession;
        public bool HasNextSession
        {
            get => _hasNextSession; 
            set => this.RaiseAndSetIfChanged(ref _hasNextSession, value);
        }

        private bool _hasMapHistoryError;
        public bool HasMapHistoryError
        {
            get => _hasMapHistoryError;
            set => this.RaiseAndSetIfChanged(ref _hasMapHistoryError, value);
        }

        private bool _hasMapHistory;
        public bool HasMapHistory
        {
            get => _hasMapHistory;
            set => this.RaiseAndSetIfChanged(ref _hasMapHistory, value);
        }
        
        /// <summary>
        /// Sessions for the selected day, in the order the service returned them. _currentSession
        /// indexes into this list.
        /// </summary>
        private List<MappedSession> _sessionsList =
            new List<MappedSession>();

        /// <summary>
        /// Index into _sessionsList. The navigation flags keep it in range, and GetMappingHistory
        /// resets it to 0 when it is past the end of a newly loaded list.
        /// </summary>
        private int _currentSession = 0;
        /// <summary>
        /// Used for summaries and command rows when the device or its product type is null.
        /// </summary>
        private const ModelType DefaultModel = ModelType.SpinWave2;

        public MappingHistoryDetailViewModel(
            IProductController productController,
            IProductHistoryService productHistoryService,
            IThingsService thingsService,
            IStringProvider stringProvider,
            IAppStore appStore,
            IUserService userService,
            IXamarinFormsDevice xamarinFormsDevice,
            MappingTranslator translator)
        {
            _productHistoryService = productHistoryService;
            _productController = productController;
            _thingsService = thingsService;
            _stringProvider = stringProvider;
            _appStore = appStore;
            _userService = userService;
            _xamarinFormsDevice = xamarinFormsDevice;
            _translator = translator;

            // These side effects run only while something subscribes to the observable, so the
            // view's subscription is what starts loading. A fetch that throws sets
            // HasMapHistoryError and leaves the other properties as they were.
            CurrentDeviceObservable = _thingsService.ThingObservable(productController.thingName)
                .Compact()
                .Do(async device =>
                {
                    CurrentDevice = device;
                    if (!_commandHistoryDataRetrieved)
                    {
                        try
                        {
                            await GetMappingHistory();
                        }
                        catch (Exception)
                        {
                            HasMapHistoryError = true;
                        }
                    }
                    
                    // Reached after the awaited fetch finishes or fails, or at once when data was
                    // already retrieved. Because GetMappingHistory sets HasMapHistory to true
                    // first, the flag is true only while a fetch is in progress.
                    HasMapHistory = false;
                });

            BackCommand = ReactiveCommand.Create(() =>
            {
                _appStore.Dispatch(new CloseHistoryDetailPage());
            });

            PreviousSessionCommand =
                ReactiveCommand.Create(() => OnSessionNavigation(SessionDirection.PREVIOUS));
            // Merge forwards every value from either source as it arrives, so the last value
            // emitted wins; it is not a logical OR of the two.
            IsLoading = Observable.Merge(
                _appStore.Observe(Projections.LoadingSpinnerVisible),
                PreviousSessionCommand.IsExecuting);

            NextSessionCommand =
                ReactiveCommand.Create(() => OnSessionNavigation(SessionDirection.NEXT));
            IsLoading = Observable.Merge(
                _appStore.Observe(Projections.LoadingSpinnerVisible),
                NextSessionCommand.IsExecuting);
        }

        /// <summary>
        /// Loads every session for the selected day, builds MappedSession entries (including their
        /// maps), and then shows the session at _currentSession. Exceptions propagate to the caller
        /// in the constructor.
        /// </summary>
        private async Task GetMappingHistory()
        {
            HasMapHistory = true;
            // If Date does not parse, selectedDate stays DateTime.MinValue, so the query covers
            // 0001-01-01. For a parsed day D, start is D 00:00:00.000 and end is D 23:59:59.999,
            // which spans the whole day.
            DateTime.TryParse(_dayHistory.Date, out DateTime selectedDate);
            var start = new DateTime(selectedDate.Year, selectedDate.Month, selectedDate.Day, 0,0,0 ,0);
            var end = new DateTime(selectedDate.Year, selectedDate.Month, selectedDate.Day, 23,59,59 ,999);

            ProductSessionHistoryResult commandHistory = await _productHistoryService.GetProductSessionHistoryResult(_productController.thingName, start, end);

            _commandHistoryDataRetrieved = true;
                
            // A null result leaves the previous sessions and displayed data in place.
            if (commandHistory == null) return;
            //Clean current list in case of retrieving new Data
            _sessionsList.Clear();
            // Only the first device in the result and that device's first session day are used.
            var deviceResult = commandHistory.Devices.FirstOrDefault();
            var todaysSession = deviceResult?.SessionDays?.FirstOrDefault();
            if (todaysSession != null)
            {
                foreach (var session in todaysSession.Sessions)
                {
                    // Maps are downloaded here one session at a time, so loading time grows with
                    // the number of sessions and map files. Navigation later reuses these results
                    // without downloading again.
                    _sessionsList.Add(new MappedSession(session, GetSessionMap(session)));
                }
            }

            // Next is enabled only when there are two or more sessions. HasPreviousSession is not
            // changed here.
            if(_sessionsList.Count > 1)
                HasNextSession = true;
            // For example, index 3 with a newly loaded list of 2 sessions resets to 0.
            if(_currentSession >= _sessionsList.Count)
                _currentSession = 0;

            // An empty list leaves the summary, commands and map from before unchanged.
            if (_sessionsList.Any())
            {
                SetWetDrySessionMode(_currentSession);
                var defaultSessionDuration = _sessionsList[_currentSession].Session.RunTime;
                var defaultSessionDistance = _sessionsList[_currentSession].Session.DistanceFeet;
                SetSessionSummary(defaultSessionDuration, defaultSessionDistance);
                SetCommandsListData(_sessionsList[_currentSession].Session.Commands);
                SetMapParameters();
            }
        }

        /// <summary>
        /// Pairs a session with its translated map so both are available by index during
        /// navigation.
        /// </summary>
        public class MappedSession
        {
            public Session Session;
            public MappingMessage MapData;

            public MappedSession(Session session, MappingMessage mapData)
            {
                Session = session;
                MapData = mapData;
            }
        }

        /// <summary>
        /// Downloads each map URL in order with a blocking call and passes all buffers to the
        /// translator in that order. A null URL list gives the translator an empty list. A failed
        /// download throws out through GetMappingHistory.
        /// </summary>
        private MappingMessage GetSessionMap(Session session)
        {
            var urls = session.MapDataS3Url;

            var webClient = new WebClient();

            List<byte[]> sessionDataBuffers = new List<byte[]>();

            var dataUrls = urls ?? Enumerable.Empty<string>();
            foreach (var dataUrl in dataUrls)
            {
                sessionDataBuffers.Add(webClient.DownloadData(dataUrl));
            }

            return _translator.Translate(sessionDataBuffers);
        }

        /// <summary>
        /// Rebuilds the summary from the current device. Name fields are null when no device has
        /// been received.
        /// </summary>
        private void SetSessionSummary(double duration = 0, double distance = 0)
        {
            SessionSummary = new DurableDataCarouselItem(
                      CurrentDevice?.ThingName,
                      CurrentDevice?.Name,
                      CurrentDevice?.ProductType?.ModelType ?? DefaultModel,
                      duration,
                      distance,
                      0,
                      _userService.UnitsOfMeasure,
                      _stringProvider,
                      _xamarinFormsDevice
                      );
        }

        /// <summary>
        /// Builds CommandsList from a session's commands. A null list leaves CommandsList
        /// unchanged. The input is copied before it is reversed, so the session's own list is not
        /// changed.
        /// </summary>
        private void SetCommandsListData(List<Session.SessionCleanCommand> commands)
        {
            if (commands == null) return;
            List<CleaningCommand> legacyCommands = new List<CleaningCommand>();

            var helperCommands = new List<Session.SessionCleanCommand>(commands);
            // Creating new HistoryDetail has to be in Descending order 
            helperCommands.Reverse();

            // Holds the command processed just before the current one, which after the reversal is
            // the next item in the input list. For input [Clean, Pause, Dock] the processing order
            // is Dock, Pause, Clean, so that Clean follows Pause and is labelled as a resume. The
            // final reverse gives [Resume, Pause, Dock].
            CleanCommandType? previousCommands = null;
            foreach (var commandObject in helperCommands)
            {
                // Converted with ToLocalTime and shown as a short time string.
                DateTime date = commandObject.IssuedAtRobotTZ.ToLocalTime();
                ImageSource icon = GetCommandIcon(commandObject.CommandType, previousCommands);
               var commandName = GetCommandName(commandObject.CommandType, previousCommands);
               // Updated even when the row below is skipped, so a dropped command still affects
               // how the next Clean is labelled.
               previousCommands = commandObject.CommandType;
                // Commands of types with no icon or name mapping are dropped from the list.
                if (icon != null && !string.IsNullOrEmpty(commandName))
                {
                   var legacyCommand = new CleaningCommand(
                        icon,
                        date.ToShortTimeString(),
                        commandName,
                        _appStore,
                        CurrentDevice?.ProductType?.ModelType ?? DefaultModel,
                        true
                        );
                    legacyCommands.Add(legacyCommand);
                }
            }
            // Restores the input list's order for the displayed rows.
            legacyCommands.Reverse();
            CommandsList = legacyCommands;
        }

        /// <summary>
        /// Maps a command type to localized text. Only Clean depends on the previous command: after
        /// Pause it reads as a resume, otherwise as a start. Unlisted types return an empty string,
        /// which makes the caller skip the command.
        /// </summary>
        private string GetCommandName(CleanCommandType commandType, CleanCommandType? previousCommandType = null)
        {
            switch (commandType)
            {
                case CleanCommandType.Clean:
                    if (previousCommandType != null && previousCommandType.Equals(CleanCommandType.Pause))
                    {
                            return _stringProvider.GetString("command_resume_clean_desc");
                    }
                    else
                    {
                        return _stringProvider.GetString("command_start_clean_desc");
                    }
                case CleanCommandType.Pause:
                    return _stringProvider.GetString("command_pause_clean_desc");
                case CleanCommandType.Sleep:
                    return _stringProvider.GetString("command_sleeping_desc");
                case CleanCommandType.Dock:
                    return _stringProvider.GetString("command_send_to_dock_desc");
                case CleanCommandType.Stuck:
                    return _stringProvider.GetString("command_stuck_desc");
                case CleanCommandType.ScheduleStart:
                    return _stringProvider.GetString("command_shedule_start_desc");
                case CleanCommandType.ScheduleStop:
                    return _stringProvider.GetString("command_shedule_stop_desc");
                case CleanCommandType.ScheduleError:
                    return _stringProvider.GetString("command_shedule_error_desc");
                case CleanCommandType.MapCommand:
                    return _stringProvider.GetString("command_target_clean_desc");
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Mirrors GetCommandName's cases: Clean after Pause gets the resume icon, and several
        /// types share icons. Unlisted types return null, which also makes the caller skip the
        /// command.
        /// </summary>
        private ImageSource GetCommandIcon(CleanCommandType commandType, CleanCommandType? previousCommandType = null)
        {
            switch (commandType)
            {
                case CleanCommandType.Clean:
                    if (previousCommandType != null && previousCommandType.Equals(CleanCommandType.Pause))
                    {
                        return ImageSource.FromFile("iconCyanResume");
                    }
                    else
                    {
                        return ImageSource.FromFile("icon_cyan_start");
                    }
                case CleanCommandType.Dock:
                    return ImageSource.FromFile("iconCyanDock");
                case CleanCommandType.Pause:
                    return ImageSource.FromFile("iconCyanPause");
                case CleanCommandType.Sleep:
                    return ImageSource.FromFile("icon_cyan_stop");
                case CleanCommandType.Stuck:
                    return ImageSource.FromFile("iconCyanStuck");
                case CleanCommandType.ScheduleStart:
                    return ImageSource.FromFile("icon_cyan_start");
                case CleanCommandType.ScheduleStop:
                    return ImageSource.FromFile("icon_cyan_stop");
                case CleanCommandType.ScheduleError:
                    return ImageSource.FromFile("iconCyanStuck");
                case CleanCommandType.MapCommand:
                    return ImageSource.FromFile("icon_cyan_start");
                default:
                    return null;
            }
        }

        /// <summary>
        /// The flags guard the index bounds. With 3 sessions at index 1, Next moves to 2 and sets
        /// HasNextSession to 2 &lt; 2, which is false. Previous from 1 moves to 0 and sets
        /// HasPreviousSession to false. Unlike the initial load, this path also refreshes the
        /// session number text.
        /// </summary>
        private void OnSessionNavigation(SessionDirection targetDirection)
        {
            if (targetDirection == SessionDirection.NEXT)
            {
                if (!HasNextSession) return;
                _currentSession++;
                HasPreviousSession = true;
                HasNextSession = _currentSession < _sessionsList.Count - 1;
            }
            else
            {
                if (!HasPreviousSession) return;
                _currentSession--;
                HasNextSession = true;
                HasPreviousSession = _currentSession > 0;
            }

            SetSessionNumberText(_currentSession);
            SetWetDrySessionMode(_currentSession);

            var sessionDuration = _sessionsList[_currentSession].Session.RunTime;
            var sessionDistance = _sessionsList[_currentSession].Session.DistanceFeet;

            SetSessionSummary(sessionDuration, sessionDistance);
            SetCommandsListData(_sessionsList[_currentSession].Session.Commands);
            SetMapParameters();
        }

        private void SetMapParameters()
        {
            // When the selected session has no translated map, only the error flag changes, and
            // the map properties keep showing the previously selected map.
            if (_sessionsList[_currentSession].MapData != null)
            {
                HasMapHistoryError = false;
                MapUpdateData = _sessionsList[_currentSession].MapData.MapUpdateData;
                CleaningPathData = _sessionsList[_currentSession].MapData.CleaningPathData;
                RobotLocationData = _sessionsList[_currentSession].MapData.RobotLocationData;
                DockLocationData = _sessionsList[_currentSession].MapData.DockLocationData;
                AreaListData = _sessionsList[_currentSession].MapData.AreaListData;
            }
            else
                HasMapHistoryError = true;
        }

        /// <summary>
        /// Must be called before the device observable emits, because GetMappingHistory reads
        /// _dayHistory.Date.
        /// </summary>
        public void Initialize(ProductHistoryDay dayHistory)
        {
            _dayHistory = dayHistory;
            CurrentDate = dayHistory.Date;
            SetSessionNumberText(_currentSession);
        }

        private void SetSessionNumberText(int sessionIndex)
        {
            // The session number is one-based and padded to two digits, so index 0 gives "01" and
            // index 11 gives "12". It is inserted into the localized format string.
            CurrentSessionText = String.Format(_stringProvider.GetString("current_session_label"), ((sessionIndex + 1).ToString("00")));
        }

        private void SetWetDrySessionMode(int sessionIndex)
        {
            var cleaningMode = _sessionsList[sessionIndex].Session.CleaningMode;
            // Builds the string key from the session's CleaningMode value, so each mode needs a
            // matching entry in the string provider.
            CurrentSessionMode = _stringProvider.GetString($"spinwave_mode_{cleaningMode}");
        }

        /// <summary>
        /// Direction passed to OnSessionNavigation by the Previous and Next commands.
        /// </summary>
        public enum SessionDirection
        {
            PREVIOUS,
            NEXT
        }
    }
}
