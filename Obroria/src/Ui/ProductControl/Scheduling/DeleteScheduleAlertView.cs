/*
 * Popup that displays the given alert content and reports a cancel event to analytics whenever it
 * is dismissed through ClosePopup.
 */
using Obroria.Controls;
using Obroria.RobotCore;
using System;
using Xamarin.Forms.Xaml;

namespace Obroria.Ui.ProductControl.Scheduling
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class DeleteScheduleAlertView : ObroriaPopup
	{
		readonly IAnalyticsService _analyticsService;
		public DeleteScheduleAlertView(DeleteScheduleAlertContent alertContent, IAnalyticsService analyticsService)
		{
			InitializeComponent();
			_analyticsService = analyticsService;
			// The content is assigned only after InitializeComponent has built the XAML layout.
			PopupContent = alertContent;
		}

		public override void ClosePopup(object sender, EventArgs e)
		{
			base.ClosePopup(sender, e);
			// This is tracked after the base close has run.
			_analyticsService.TrackEvent(AnalyticsConstants.ProductControl.DeleteScheduleAlert, AnalyticsConstants.ProductControl.DeleteScheduleAlertCanceled);
		}
	}
}
