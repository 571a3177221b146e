/*
 * Loads this view's XAML layout at runtime, then copies each named element of that layout into a
 * field of the view, so the rest of the partial class can reach those elements directly. The
 * single loader method first builds the visual tree from the XAML tied to
 * ProductControlMaintenanceView. It then resolves each element by its x:Name string through the
 * name scope that the load created. The lookups only work after the load, so that order is fixed.
 * The class also registers ViewAppearingProperty as a one-way bool bindable property with a
 * default of false.
 */
namespace Obroria.Views {
    using Obroria.Ui;
    using System.IO;
    using System.Reactive.Disposables;
    using System.Reactive.Linq;
    using System.Reactive;
    using System.Runtime.CompilerServices;
    using ReactiveUI;
    using Xamarin.Forms.Xaml;
    using Xamarin.Forms;
    using Xamarin.Forms.Internals;
    using Obroria.ViewModels;
    using Obroria.Controls;
    using Obroria.Ui.ProductControlV2.Replenishment;
    using Obroria.Ui.Modals;
    using Obroria.Redux.Actions.Loading;
    using Obroria.Redux.Actions.ErrorAlerts;
    using Obroria.VeldeNex;
    using Obroria.Internationalization;
    
    
    public partial class ProductControlMaintenanceView : Obroria.Ui.ObroriaContentView<Obroria.ViewModels.ProductControlMaintenanceViewModel> {
        
        /// <summary>
        /// The backing store for the <see cref="P:Obroria.Views.ProductControlMaintenanceView.ViewAppearing" /> bindable property.
        /// </summary>
        public static readonly BindableProperty ViewAppearingProperty = BindableProperty.Create("ViewAppearing", typeof(bool), typeof(Obroria.Controls.ProductControlStatusCircle), default(bool), BindingMode.OneWay);
        
        /// <summary>
        /// Must run before any of the fields below is read, because until it runs each of them
        /// still holds its default value of null.
        /// </summary>
        private void __InitComponentRuntime() {
            // Parses the XAML resource associated with the given type and applies it to this
            // instance, creating the child elements and registering each x:Name in this view's
            // name scope; every FindByName call that follows depends on that registration.
            global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(ProductControlMaintenanceView));
            // Each lookup string has to match an x:Name in the XAML exactly, and the type argument
            // has to match the element's real type, for example Image for the battery icon here.
            RobotBatteryIcon = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Image>(this, "RobotBatteryIcon");
            RobotMaintenanceImage = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Image>(this, "RobotMaintenanceImage");
            ReplenishmentContainer = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.StackLayout>(this, "ReplenishmentContainer");
            // Project controls such as ReplenishmentCollapsable are fetched the same way as
            // built-in Xamarin.Forms types; only the type argument differs.
            ReplenishmentEnrollCollapsable = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Obroria.Ui.ProductControlV2.Replenishment.ReplenishmentCollapsable>(this, "ReplenishmentEnrollCollapsable");
            AutoReplenishmentManageButton = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Frame>(this, "AutoReplenishmentManageButton");
            // Gesture recognizers carry their own x:Name, so they can be fetched like any visual
            // element and used from code.
            ARManageTapGestureRecognizer = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.TapGestureRecognizer>(this, "ARManageTapGestureRecognizer");
            ARManageArrowIcon = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Obroria.Controls.TintableImage>(this, "ARManageArrowIcon");
            RobotFilterStatusContainer = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Grid>(this, "RobotFilterStatusContainer");
            InfoIcon = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Button>(this, "InfoIcon");
            MaxLife = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "MaxLife");
            FilterProgressBar = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Obroria.Controls.FilterProgressBar>(this, "FilterProgressBar");
            ResetProgressGesture = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.TapGestureRecognizer>(this, "ResetProgressGesture");
            // ConsumablesContainer and UserGuidesList further down share the GridViewList type but
            // are two separate named instances, told apart only by their lookup strings.
            ConsumablesContainer = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Obroria.Controls.GridViewList>(this, "ConsumablesContainer");
            DashReplenishmentLayout = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.StackLayout>(this, "DashReplenishmentLayout");
            SetUpDashReplenishmentLayout = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.StackLayout>(this, "SetUpDashReplenishmentLayout");
            SetUpDashReplenishmentButton = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Obroria.Controls.AdaptiveButton>(this, "SetUpDashReplenishmentButton");
            ManageDashReplenishmentLayout = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.StackLayout>(this, "ManageDashReplenishmentLayout");
            DashReplenishmentStatus = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "DashReplenishmentStatus");
            ManageDashReplenishmentFrame = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Frame>(this, "ManageDashReplenishmentFrame");
            ManageDashReplenishmentRecognizer = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.TapGestureRecognizer>(this, "ManageDashReplenishmentRecognizer");
            SupportVideosContentContainer = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.StackLayout>(this, "SupportVideosContentContainer");
            VideosScroll = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Obroria.Controls.HorizontalScrollView>(this, "VideosScroll");
            UserGuidesContentContainer = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.StackLayout>(this, "UserGuidesContentContainer");
            // This is the last lookup, and after it all 24 named fields of the method have been
            // assigned; the method itself attaches no handlers or bindings.
            UserGuidesList = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Obroria.Controls.GridViewList>(this, "UserGuidesList");
        }
    }
}
