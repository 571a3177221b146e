/*
 * Builds ProductControlMaintenanceView from its XAML at runtime and then fills the view's element
 * fields by name. The method applies the XAML to this instance first, then fetches 24 named
 * elements one after another. The lookups use the FindByName extension-call form with short type
 * names, which resolve through the using directives at the top of the file.
 */
using Xamarin.Forms;
using Obroria.Ui;
using Obroria.ViewModels;
using Obroria.Controls;
using Obroria.Ui.ProductControlV2.Replenishment;

namespace Obroria.Views
{
	public partial class ProductControlMaintenanceView : ObroriaContentView<ProductControlMaintenanceViewModel>
	{
		
	/// <summary>
	/// The backing store for the <see cref="P:Obroria.Views.ProductControlMaintenanceView.ViewAppearing" /> bindable property.
	/// </summary>
	public static readonly BindableProperty ViewAppearingProperty = BindableProperty.Create ("ViewAppearing", typeof(bool), typeof(ProductControlStatusCircle), default(bool), BindingMode.OneWay);
	
		/// <summary>
		/// Returns nothing, and its only effect is the fields it assigns, so it has to run before
		/// anything reads them.
		/// </summary>
		void __InitComponentRuntime ()
		{
			// The load must come first, because this call fills the name scope that the lookups
			// search.
			global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml (this, typeof(ProductControlMaintenanceView));
			// this.FindByName is the extension-method form of the name-scope lookup, and Image
			// resolves to Xamarin.Forms.Image through the using directives.
			RobotBatteryIcon = this.FindByName<Image> ("RobotBatteryIcon");
RobotMaintenanceImage = this.FindByName<Image> ("RobotMaintenanceImage");
ReplenishmentContainer = this.FindByName<StackLayout> ("ReplenishmentContainer");
ReplenishmentEnrollCollapsable = this.FindByName<ReplenishmentCollapsable> ("ReplenishmentEnrollCollapsable");
AutoReplenishmentManageButton = this.FindByName<Frame> ("AutoReplenishmentManageButton");
ARManageTapGestureRecognizer = this.FindByName<TapGestureRecognizer> ("ARManageTapGestureRecognizer");
ARManageArrowIcon = this.FindByName<TintableImage> ("ARManageArrowIcon");
RobotFilterStatusContainer = this.FindByName<Grid> ("RobotFilterStatusContainer");
InfoIcon = this.FindByName<Button> ("InfoIcon");
MaxLife = this.FindByName<Label> ("MaxLife");
// The field and its type share the name FilterProgressBar, and the type argument is resolved as a
// type name.
FilterProgressBar = this.FindByName<FilterProgressBar> ("FilterProgressBar");
ResetProgressGesture = this.FindByName<TapGestureRecognizer> ("ResetProgressGesture");
ConsumablesContainer = this.FindByName<GridViewList> ("ConsumablesContainer");
DashReplenishmentLayout = this.FindByName<StackLayout> ("DashReplenishmentLayout");
SetUpDashReplenishmentLayout = this.FindByName<StackLayout> ("SetUpDashReplenishmentLayout");
SetUpDashReplenishmentButton = this.FindByName<AdaptiveButton> ("SetUpDashReplenishmentButton");
ManageDashReplenishmentLayout = this.FindByName<StackLayout> ("ManageDashReplenishmentLayout");
DashReplenishmentStatus = this.FindByName<Label> ("DashReplenishmentStatus");
ManageDashReplenishmentFrame = this.FindByName<Frame> ("ManageDashReplenishmentFrame");
ManageDashReplenishmentRecognizer = this.FindByName<TapGestureRecognizer> ("ManageDashReplenishmentRecognizer");
SupportVideosContentContainer = this.FindByName<StackLayout> ("SupportVideosContentContainer");
VideosScroll = this.FindByName<HorizontalScrollView> ("VideosScroll");
UserGuidesContentContainer = this.FindByName<StackLayout> ("UserGuidesContentContainer");
// After this final lookup every named element is assigned.
UserGuidesList = this.FindByName<GridViewList> ("UserGuidesList");
		}
	}
}
