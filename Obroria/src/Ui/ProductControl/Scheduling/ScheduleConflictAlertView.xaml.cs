/*
 * Popup frame that shows the alert content passed to it and logs the same closed-alert analytics
 * event whenever the popup is closed through ClosePopup.
 */
using System;
using Obroria.Controls;
using Obroria.RobotCore;
using Xamarin.Forms.Xaml;

namespace Obroria.Ui.ProductControl.Scheduling
{
  [XamlCompilation(XamlCompilationOptions.Compile)]
  public partial class ScheduleConflictAlertView : ObroriaPopup
  {
    readonly IAnalyticsService _analyticsService;

    public ScheduleConflictAlertView(ScheduleConflictAlertContent alertContent, IAnalyticsService analyticsService)
    {
      InitializeComponent();
      this._analyticsService = analyticsService;
      this.PopupContent = alertContent;
    }

    public override void ClosePopup(object sender, EventArgs e)
    {
      // The base close runs first, so the event is logged only after base.ClosePopup returns
      // without throwing.
      base.ClosePopup(sender, e);
      _analyticsService.TrackEvent(
        AnalyticsConstants.ProductControlPage.ProductControlScheduleView,
        AnalyticsConstants.ProductControlPage.FixConflictAlertClosed
      );
    }
  }
}
