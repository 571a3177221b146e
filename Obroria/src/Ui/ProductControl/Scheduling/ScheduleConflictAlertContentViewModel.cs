/*
 * Holds the logic behind the conflict alert body. Its cancel command closes the alert by
 * dispatching an action to the app store, then records an analytics event marking the alert as
 * closed.
 */
using Obroria.VeldeNex;
using Obroria.Redux.Actions.ProductControl;
using Obroria.RobotCore;
using ReactiveUI;

namespace Obroria.Ui.ProductControl.Scheduling
{
  public class ScheduleConflictAlertContentViewModel : ReactiveObject
  {
    private readonly IAppStore _store;
    private readonly IAnalyticsService _analyticsService;

    public ReactiveCommand<System.Reactive.Unit, System.Reactive.Unit> PrimaryActionCommand;
    public ReactiveCommand<System.Reactive.Unit, System.Reactive.Unit> CancelCommand;

    public ScheduleConflictAlertContentViewModel(IAppStore store, IAnalyticsService analyticsService)
    {
      _store = store;
      _analyticsService = analyticsService;

      // Dispatch comes before tracking, so the close action reaches the store even if tracking
      // throws.
      CancelCommand = ReactiveCommand.Create(() =>
      {
        _store.Dispatch(new CloseScheduleAlert());
        _analyticsService.TrackEvent(
          AnalyticsConstants.ProductControlPage.ProductControlScheduleView,
          AnalyticsConstants.ProductControlPage.FixConflictAlertClosed
        );
      });
    }
  }
}
