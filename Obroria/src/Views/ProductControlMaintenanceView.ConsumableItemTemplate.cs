/*
 * Builds the visual tree for one consumable row of the maintenance view, fresh on every call. The
 * top is a horizontal header: a wheel with a type icon laid over it, beside a text column holding
 * the percentage, type name, info icon and description. Below come a reset button and a block
 * listing the available consumables. Every shown value and both tap commands are bindings resolved
 * against the row's binding context, so one tree shape serves any item. CreateServiceProvider
 * joins the element being set, its enclosing layouts and the inherited parentValues so that
 * resource lookups, translations and converters can search upward. The nested list gets its own
 * template loader, which inherits this row's ancestor chain extended by four entries.
 */
namespace Obroria.Views {
    
    
    /// <summary>
    /// ProductControlMaintenanceView
    /// </summary>
    public partial class ProductControlMaintenanceView {
        
        private sealed partial class ConsumableItemTemplate {

            /// <summary>
            /// Ancestor objects above this template, nearest first. CreateServiceProvider appends
            /// them after the local elements, and LoadDataTemplate copies them into the nested
            /// loader. The field must be assigned before LoadDataTemplate runs, because both places
            /// read its Length and copy from it.
            /// </summary>
            internal object[] parentValues;
            /// <summary>
            /// The owning view. It is not read here except to hand it unchanged to the nested
            /// list's loader.
            /// </summary>
            internal ProductControlMaintenanceView root;
            
            /// <summary>
            /// Runs once for each realized item and returns a new root StackLayout each time, so
            /// rows share no controls. It creates every control first, names them, then sets values
            /// and bindings and attaches children from the innermost outward. The return type is
            /// object so the method fits the Func&lt;object&gt; that a DataTemplate's LoadTemplate
            /// expects.
            /// </summary>
            internal object LoadDataTemplate() {
                // All controls exist before any property is set, so later calls can pass any of
                // them to CreateServiceProvider as an ancestor.
                global::Xamarin.Forms.StackLayout ProductControlMaintenanceViewRoot = new global::Xamarin.Forms.StackLayout();
                global::Xamarin.Forms.StackLayout stackLayout6 = new global::Xamarin.Forms.StackLayout();
                global::Xamarin.Forms.StackLayout wheelLayout = new global::Xamarin.Forms.StackLayout();
                global::Xamarin.Forms.RelativeLayout container = new global::Xamarin.Forms.RelativeLayout();
                global::Obroria.Controls.MaintenanceWheel MaintenanceWheel = new global::Obroria.Controls.MaintenanceWheel();
                global::Xamarin.Forms.Image TypeIcon = new global::Xamarin.Forms.Image();
                global::Xamarin.Forms.StackLayout left = new global::Xamarin.Forms.StackLayout();
                global::Xamarin.Forms.StackLayout type = new global::Xamarin.Forms.StackLayout();
                global::Xamarin.Forms.Label PercentageLabel = new global::Xamarin.Forms.Label();
                global::Xamarin.Forms.Label TypeLabel = new global::Xamarin.Forms.Label();
                global::Xamarin.Forms.Image InformationButton = new global::Xamarin.Forms.Image();
                global::Xamarin.Forms.TapGestureRecognizer tapGestureRecognizer = new global::Xamarin.Forms.TapGestureRecognizer();
                global::Xamarin.Forms.Label TypeDesc = new global::Xamarin.Forms.Label();
                global::Obroria.Controls.ImageButton ResetButton = new global::Obroria.Controls.ImageButton();
                global::Xamarin.Forms.TapGestureRecognizer ResetGesture = new global::Xamarin.Forms.TapGestureRecognizer();
                global::Xamarin.Forms.StackLayout AvailableConsumables = new global::Xamarin.Forms.StackLayout();
                global::Xamarin.Forms.Label AvailableConsumablesLabel = new global::Xamarin.Forms.Label();
                global::Obroria.Controls.GridViewList ConsumablesList = new global::Obroria.Controls.GridViewList();
                // Each call gets its own scope, so names such as ResetButton stay unique per row;
                // registering the same name twice in one scope would throw.
                global::Xamarin.Forms.Internals.INameScope namescope = new global::Xamarin.Forms.Internals.NameScope();
                // Attaching the scope to the root lets any descendant of this row resolve the
                // names registered below.
                global::Xamarin.Forms.Internals.NameScope.SetNameScope(ProductControlMaintenanceViewRoot, namescope);
                namescope.RegisterName("MaintenanceWheel", MaintenanceWheel);
                // StyleId is filled only while still null, so a value a control sets for itself is
                // kept; the same pattern repeats for each named control.
                if ((MaintenanceWheel.StyleId == null)) {
                    MaintenanceWheel.StyleId = "MaintenanceWheel";
                }
                namescope.RegisterName("TypeIcon", TypeIcon);
                if ((TypeIcon.StyleId == null)) {
                    TypeIcon.StyleId = "TypeIcon";
                }
                namescope.RegisterName("PercentageLabel", PercentageLabel);
                if ((PercentageLabel.StyleId == null)) {
                    PercentageLabel.StyleId = "PercentageLabel";
                }
                namescope.RegisterName("TypeLabel", TypeLabel);
                if ((TypeLabel.StyleId == null)) {
                    TypeLabel.StyleId = "TypeLabel";
                }
                namescope.RegisterName("InformationButton", InformationButton);
                if ((InformationButton.StyleId == null)) {
                    InformationButton.StyleId = "InformationButton";
                }
                namescope.RegisterName("TypeDesc", TypeDesc);
                if ((TypeDesc.StyleId == null)) {
                    TypeDesc.StyleId = "TypeDesc";
                }
                namescope.RegisterName("ResetButton", ResetButton);
                if ((ResetButton.StyleId == null)) {
                    ResetButton.StyleId = "ResetButton";
                }
                namescope.RegisterName("ResetGesture", ResetGesture);
                if ((ResetGesture.StyleId == null)) {
                    ResetGesture.StyleId = "ResetGesture";
                }
                namescope.RegisterName("AvailableConsumables", AvailableConsumables);
                if ((AvailableConsumables.StyleId == null)) {
                    AvailableConsumables.StyleId = "AvailableConsumables";
                }
                namescope.RegisterName("AvailableConsumablesLabel", AvailableConsumablesLabel);
                if ((AvailableConsumablesLabel.StyleId == null)) {
                    AvailableConsumablesLabel.StyleId = "AvailableConsumablesLabel";
                }
                namescope.RegisterName("ConsumablesList", ConsumablesList);
                if ((ConsumablesList.StyleId == null)) {
                    ConsumablesList.StyleId = "ConsumablesList";
                }
                // Zero spacing makes the root's three children touch; the visible gaps come from
                // margins set later, 14 above the reset button and 20 above the consumables block.
                ProductControlMaintenanceViewRoot.SetValue(global::Xamarin.Forms.StackLayout.SpacingProperty, 0D);
                {
                    global::Xamarin.Forms.Xaml.BindingExtension bindingExtension = new global::Xamarin.Forms.Xaml.BindingExtension();
                    // With an item AutomationId of "3" this yields "Container_3". Each automation
                    // binding below uses its own prefix, so every control in every row gets a
                    // distinct id.
                    bindingExtension.StringFormat = "Container_{0}";
                    bindingExtension.Path = "AutomationId";
                    // A plain binding needs no service context, so null is passed here, unlike the
                    // resource and converter lookups, which need CreateServiceProvider.
                    global::Xamarin.Forms.BindingBase bindingBase = ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.BindingBase>)bindingExtension).ProvideValue(null);
                    ProductControlMaintenanceViewRoot.SetBinding(global::Xamarin.Forms.Element.AutomationIdProperty, bindingBase);
                }
                // The header is horizontal: the wheel column sits left and the text column right.
                stackLayout6.SetValue(global::Xamarin.Forms.StackLayout.OrientationProperty, global::Xamarin.Forms.StackOrientation.Horizontal);
                // The container is fixed at 87 by 87, the same size as the wheel, so the icon
                // constraints below resolve to fixed numbers.
                container.SetValue(global::Xamarin.Forms.RelativeLayout.HeightRequestProperty, 87D);
                container.SetValue(global::Xamarin.Forms.RelativeLayout.WidthRequestProperty, 87D);
                container.SetValue(global::Xamarin.Forms.View.VerticalOptionsProperty, global::Xamarin.Forms.LayoutOptions.Start);
                MaintenanceWheel.SetValue(global::Xamarin.Forms.RelativeLayout.HeightRequestProperty, 87D);
                MaintenanceWheel.SetValue(global::Xamarin.Forms.RelativeLayout.WidthRequestProperty, 87D);
                {
                    global::Xamarin.Forms.Xaml.BindingExtension bindingExtension = new global::Xamarin.Forms.Xaml.BindingExtension();
                    bindingExtension.Path = "Percentage";
                    global::Xamarin.Forms.BindingBase bindingBase = ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.BindingBase>)bindingExtension).ProvideValue(null);
                    // The wheel's fill follows the item's Percentage, and the bound ShouldAnimate
                    // below decides whether it animates.
                    MaintenanceWheel.SetBinding(global::Obroria.Controls.MaintenanceWheel.PercentageProperty, bindingBase);
                }
                {
                    global::Xamarin.Forms.Xaml.BindingExtension bindingExtension = new global::Xamarin.Forms.Xaml.BindingExtension();
                    bindingExtension.Path = "ShouldAnimate";
                    global::Xamarin.Forms.BindingBase bindingBase = ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.BindingBase>)bindingExtension).ProvideValue(null);
                    MaintenanceWheel.SetBinding(global::Obroria.Controls.MaintenanceWheel.AnimateProperty, bindingBase);
                }
                ((global::System.Collections.Generic.ICollection<global::Xamarin.Forms.View>)container.Children).Add(MaintenanceWheel);
                {
                    global::Xamarin.Forms.Xaml.BindingExtension bindingExtension = new global::Xamarin.Forms.Xaml.BindingExtension();
                    bindingExtension.Path = "ImageSource";
                    global::Xamarin.Forms.BindingBase bindingBase = ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.BindingBase>)bindingExtension).ProvideValue(null);
                    // The icon image comes from the item's ImageSource, so each consumable type
                    // can show its own icon.
                    TypeIcon.SetBinding(global::Xamarin.Forms.Image.SourceProperty, bindingBase);
                }
                // Width is half the container width: 87 × 0.5 = 43.5.
                TypeIcon.SetValue(global::Xamarin.Forms.RelativeLayout.WidthConstraintProperty, ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.Constraint>)new global::Xamarin.Forms.ConstraintExpression {
                    Type = global::Xamarin.Forms.ConstraintType.RelativeToParent,
                    Property = "Width",
                    Factor = 0.5D,
                    Constant = 0D}).ProvideValue(CreateServiceProvider(namescope, global::Xamarin.Forms.RelativeLayout.WidthConstraintProperty, 77, 56, TypeIcon, container, wheelLayout, stackLayout6, ProductControlMaintenanceViewRoot)));
                // Height is likewise half the container height, 43.5.
                TypeIcon.SetValue(global::Xamarin.Forms.RelativeLayout.HeightConstraintProperty, ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.Constraint>)new global::Xamarin.Forms.ConstraintExpression {
                    Type = global::Xamarin.Forms.ConstraintType.RelativeToParent,
                    Property = "Height",
                    Factor = 0.5D,
                    Constant = 0D}).ProvideValue(CreateServiceProvider(namescope, global::Xamarin.Forms.RelativeLayout.HeightConstraintProperty, 78, 56, TypeIcon, container, wheelLayout, stackLayout6, ProductControlMaintenanceViewRoot)));
                // X is a quarter of the width, 87 × 0.25 = 21.75, so the 43.5-wide icon spans
                // 21.75 to 65.25 and is centred horizontally.
                TypeIcon.SetValue(global::Xamarin.Forms.RelativeLayout.XConstraintProperty, ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.Constraint>)new global::Xamarin.Forms.ConstraintExpression {
                    Type = global::Xamarin.Forms.ConstraintType.RelativeToParent,
                    Property = "Width",
                    Factor = 0.25D,
                    Constant = 0D}).ProvideValue(CreateServiceProvider(namescope, global::Xamarin.Forms.RelativeLayout.XConstraintProperty, 79, 56, TypeIcon, container, wheelLayout, stackLayout6, ProductControlMaintenanceViewRoot)));
                // Y uses the same quarter of the height, so the icon is also centred vertically
                // within the wheel.
                TypeIcon.SetValue(global::Xamarin.Forms.RelativeLayout.YConstraintProperty, ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.Constraint>)new global::Xamarin.Forms.ConstraintExpression {
                    Type = global::Xamarin.Forms.ConstraintType.RelativeToParent,
                    Property = "Height",
                    Factor = 0.25D,
                    Constant = 0D}).ProvideValue(CreateServiceProvider(namescope, global::Xamarin.Forms.RelativeLayout.YConstraintProperty, 80, 56, TypeIcon, container, wheelLayout, stackLayout6, ProductControlMaintenanceViewRoot)));
                ((global::System.Collections.Generic.ICollection<global::Xamarin.Forms.View>)container.Children).Add(TypeIcon);
                // The container goes inside wheelLayout, which then becomes the first child of the
                // horizontal header.
                wheelLayout.Children.Add(container);
                stackLayout6.Children.Add(wheelLayout);
                // A 15-unit left margin separates the text column from the wheel.
                left.SetValue(global::Xamarin.Forms.View.MarginProperty, new global::Xamarin.Forms.Thickness(15D, 0D, 0D, 0D));
                // The type row lays out the percentage, type name and info icon left to right, in
                // the order they are added below.
                type.SetValue(global::Xamarin.Forms.StackLayout.OrientationProperty, global::Xamarin.Forms.StackOrientation.Horizontal);
                // FontSizeConverter parses the string "17". Its service provider names the label
                // and the chain of layouts it sits in, so the context matches where the label
                // lives.
                PercentageLabel.SetValue(global::Xamarin.Forms.Label.FontSizeProperty, ((global::Xamarin.Forms.IExtendedTypeConverter)(new global::Xamarin.Forms.FontSizeConverter())).ConvertFromInvariantString("17", CreateServiceProvider(namescope, global::Xamarin.Forms.Label.FontSizeProperty, 85, 81, PercentageLabel, type, left, stackLayout6, ProductControlMaintenanceViewRoot)));
                // The font family is looked up by resource key through the element, its ancestors
                // and parentValues. A missing key makes StaticResourceExtension throw, and the
                // cast expects the resource to be a string.
                PercentageLabel.FontFamily = ((string)(((global::Xamarin.Forms.Xaml.IMarkupExtension)new global::Xamarin.Forms.Xaml.StaticResourceExtension { Key = "Font_Montserrat_Bold" }).ProvideValue(CreateServiceProvider(namescope, global::Xamarin.Forms.Label.FontFamilyProperty, 85, 95, PercentageLabel, type, left, stackLayout6, ProductControlMaintenanceViewRoot))));
                {
                    global::Xamarin.Forms.Xaml.BindingExtension bindingExtension = new global::Xamarin.Forms.Xaml.BindingExtension();
                    bindingExtension.Path = "PercentageText";
                    global::Xamarin.Forms.BindingBase bindingBase = ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.BindingBase>)bindingExtension).ProvideValue(null);
                    PercentageLabel.SetBinding(global::Xamarin.Forms.Label.TextProperty, bindingBase);
                }
                {
                    global::Xamarin.Forms.Xaml.BindingExtension bindingExtension = new global::Xamarin.Forms.Xaml.BindingExtension();
                    bindingExtension.Path = "PercentageTextColor";
                    global::Xamarin.Forms.BindingBase bindingBase = ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.BindingBase>)bindingExtension).ProvideValue(null);
                    // Both the percentage text and its colour are bound, so the item can recolour
                    // the value, for example by status.
                    PercentageLabel.SetBinding(global::Xamarin.Forms.Label.TextColorProperty, bindingBase);
                }
                // NoWrap keeps the percentage on one line so it does not push the type name onto a
                // new line in the horizontal row.
                PercentageLabel.SetValue(global::Xamarin.Forms.Label.LineBreakModeProperty, global::Xamarin.Forms.LineBreakMode.NoWrap);
                {
                    global::Xamarin.Forms.Xaml.BindingExtension bindingExtension = new global::Xamarin.Forms.Xaml.BindingExtension();
                    bindingExtension.StringFormat = "ConsumableUsageStatus_{0}";
                    bindingExtension.Path = "AutomationId";
                    global::Xamarin.Forms.BindingBase bindingBase = ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.BindingBase>)bindingExtension).ProvideValue(null);
                    PercentageLabel.SetBinding(global::Xamarin.Forms.Element.AutomationIdProperty, bindingBase);
                }
                type.Children.Add(PercentageLabel);
                // The type label's provider lists the same ancestors as the percentage label,
                // because both sit in the type row inside the left column.
                TypeLabel.FontFamily = ((string)(((global::Xamarin.Forms.Xaml.IMarkupExtension)new global::Xamarin.Forms.Xaml.StaticResourceExtension { Key = "Font_Montserrat_SemiBold" }).ProvideValue(CreateServiceProvider(namescope, global::Xamarin.Forms.Label.FontFamilyProperty, 87, 75, TypeLabel, type, left, stackLayout6, ProductControlMaintenanceViewRoot))));
                TypeLabel.SetValue(global::Xamarin.Forms.Label.FontSizeProperty, ((global::Xamarin.Forms.IExtendedTypeConverter)(new global::Xamarin.Forms.FontSizeConverter())).ConvertFromInvariantString("13", CreateServiceProvider(namescope, global::Xamarin.Forms.Label.FontSizeProperty, 87, 130, TypeLabel, type, left, stackLayout6, ProductControlMaintenanceViewRoot)));
                {
                    global::Xamarin.Forms.Xaml.BindingExtension bindingExtension = new global::Xamarin.Forms.Xaml.BindingExtension();
                    bindingExtension.Path = "TypeLabelText";
                    global::Xamarin.Forms.BindingBase bindingBase = ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.BindingBase>)bindingExtension).ProvideValue(null);
                    TypeLabel.SetBinding(global::Xamarin.Forms.Label.TextProperty, bindingBase);
                }
                // Unlike the percentage colour, the type label colour is fixed white.
                TypeLabel.SetValue(global::Xamarin.Forms.Label.TextColorProperty, global::Xamarin.Forms.Color.White);
                TypeLabel.SetValue(global::Xamarin.Forms.View.VerticalOptionsProperty, global::Xamarin.Forms.LayoutOptions.Center);
                {
                    global::Xamarin.Forms.Xaml.BindingExtension bindingExtension = new global::Xamarin.Forms.Xaml.BindingExtension();
                    bindingExtension.StringFormat = "TypeLabelText_{0}";
                    bindingExtension.Path = "AutomationId";
                    global::Xamarin.Forms.BindingBase bindingBase = ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.BindingBase>)bindingExtension).ProvideValue(null);
                    TypeLabel.SetBinding(global::Xamarin.Forms.Element.AutomationIdProperty, bindingBase);
                }
                type.Children.Add(TypeLabel);
                // The string names an image resource, and ImageSourceConverter turns it into an
                // ImageSource.
                InformationButton.SetValue(global::Xamarin.Forms.Image.SourceProperty, new global::Xamarin.Forms.ImageSourceConverter().ConvertFromInvariantString("icon_info_cyan"));
                {
                    global::Xamarin.Forms.Xaml.BindingExtension bindingExtension = new global::Xamarin.Forms.Xaml.BindingExtension();
                    bindingExtension.StringFormat = "ResetPageInfoLink_{0}";
                    bindingExtension.Path = "AutomationId";
                    global::Xamarin.Forms.BindingBase bindingBase = ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.BindingBase>)bindingExtension).ProvideValue(null);
                    InformationButton.SetBinding(global::Xamarin.Forms.Element.AutomationIdProperty, bindingBase);
                }
                {
                    // A single tap runs the item's InformationCommand. No CommandParameter is
                    // bound, so the command must act on its own item.
                    tapGestureRecognizer.SetValue(Xamarin.Forms.TapGestureRecognizer.NumberOfTapsRequiredProperty, 1);
                    {
                        global::Xamarin.Forms.Xaml.BindingExtension bindingExtension = new global::Xamarin.Forms.Xaml.BindingExtension();
                        bindingExtension.Path = "InformationCommand";
                        global::Xamarin.Forms.BindingBase bindingBase = ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.BindingBase>)bindingExtension).ProvideValue(null);
                        tapGestureRecognizer.SetBinding(global::Xamarin.Forms.TapGestureRecognizer.CommandProperty, bindingBase);
                    }
                    InformationButton.GestureRecognizers.Add(tapGestureRecognizer);
                }
                type.Children.Add(InformationButton);
                // The completed type row becomes the first line of the left text column, above the
                // description.
                left.Children.Add(type);
                // The type row is not in this ancestor list because TypeDesc sits directly in the
                // left column.
                TypeDesc.SetValue(global::Xamarin.Forms.Label.FontSizeProperty, ((global::Xamarin.Forms.IExtendedTypeConverter)(new global::Xamarin.Forms.FontSizeConverter())).ConvertFromInvariantString("14", CreateServiceProvider(namescope, global::Xamarin.Forms.Label.FontSizeProperty, 96, 52, TypeDesc, left, stackLayout6, ProductControlMaintenanceViewRoot)));
                {
                    global::Xamarin.Forms.Xaml.BindingExtension bindingExtension = new global::Xamarin.Forms.Xaml.BindingExtension();
                    bindingExtension.Path = "TypeDescription";
                    global::Xamarin.Forms.BindingBase bindingBase = ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.BindingBase>)bindingExtension).ProvideValue(null);
                    TypeDesc.SetBinding(global::Xamarin.Forms.Label.TextProperty, bindingBase);
                }
                // The description uses a regular weight, after the bold percentage and semi-bold
                // type name above, and is white like the type label.
                TypeDesc.FontFamily = ((string)(((global::Xamarin.Forms.Xaml.IMarkupExtension)new global::Xamarin.Forms.Xaml.StaticResourceExtension { Key = "Font_Montserrat_Regular" }).ProvideValue(CreateServiceProvider(namescope, global::Xamarin.Forms.Label.FontFamilyProperty, 98, 52, TypeDesc, left, stackLayout6, ProductControlMaintenanceViewRoot))));
                TypeDesc.SetValue(global::Xamarin.Forms.Label.TextColorProperty, global::Xamarin.Forms.Color.White);
                left.Children.Add(TypeDesc);
                // The text column joins the header after the wheel, and the finished header
                // becomes the root's first child.
                stackLayout6.Children.Add(left);
                ProductControlMaintenanceViewRoot.Children.Add(stackLayout6);
                // The button caption comes from the translation extension for the key reset_label
                // and is cast to string.
                ResetButton.Text = ((string)(((global::Xamarin.Forms.Xaml.IMarkupExtension)new global::Obroria.Internationalization.TranslateExtension { Text = "reset_label" }).ProvideValue(CreateServiceProvider(namescope, global::Obroria.Controls.ImageButton.TextProperty, 102, 80, ResetButton, ProductControlMaintenanceViewRoot))));
                ResetButton.SetValue(global::Obroria.Controls.ImageButton.ImageSourceProperty, new global::Xamarin.Forms.ImageSourceConverter().ConvertFromInvariantString("icon_white_update"));
                ResetButton.SetValue(global::Obroria.Controls.ImageButton.ImageWidthProperty, 16);
                ResetButton.SetValue(global::Obroria.Controls.ImageButton.ImageHeightProperty, 16);
                // A 14-unit top margin is the only gap between the header and the reset button,
                // because the root spacing is zero.
                ResetButton.SetValue(global::Xamarin.Forms.View.MarginProperty, new global::Xamarin.Forms.Thickness(0D, 14D, 0D, 0D));
                // Start keeps the button at its natural width on the left instead of stretching
                // across the row.
                ResetButton.SetValue(global::Xamarin.Forms.View.HorizontalOptionsProperty, global::Xamarin.Forms.LayoutOptions.Start);
                {
                    // The style is applied after the margin and alignment. Values set directly on
                    // a control outrank style setters, so those settings survive whatever the
                    // style defines.
                    global::Xamarin.Forms.Xaml.StaticResourceExtension staticResourceExtension = new global::Xamarin.Forms.Xaml.StaticResourceExtension();
                    staticResourceExtension.Key = "Image_Button_Cyan";
                    object resource = ((global::Xamarin.Forms.Xaml.IMarkupExtension)staticResourceExtension).ProvideValue(CreateServiceProvider(namescope, global::Xamarin.Forms.VisualElement.StyleProperty, 103, 147, ResetButton, ProductControlMaintenanceViewRoot));
                    ResetButton.Style = (global::Xamarin.Forms.Style)resource;
                }
                {
                    global::Xamarin.Forms.Xaml.BindingExtension bindingExtension = new global::Xamarin.Forms.Xaml.BindingExtension();
                    bindingExtension.StringFormat = "ResetConsumable_{0}";
                    bindingExtension.Path = "AutomationId";
                    global::Xamarin.Forms.BindingBase bindingBase = ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.BindingBase>)bindingExtension).ProvideValue(null);
                    ResetButton.SetBinding(global::Xamarin.Forms.Element.AutomationIdProperty, bindingBase);
                }
                ResetButton.SetValue(global::Xamarin.Forms.View.VerticalOptionsProperty, global::Xamarin.Forms.LayoutOptions.Center);
                // The reset gesture is a separate named recognizer that runs the item's
                // ResetUsageCommand on a single tap, with no parameter.
                ResetGesture.SetValue(global::Xamarin.Forms.TapGestureRecognizer.NumberOfTapsRequiredProperty, 1);
                {
                    global::Xamarin.Forms.Xaml.BindingExtension bindingExtension = new global::Xamarin.Forms.Xaml.BindingExtension();
                    bindingExtension.Path = "ResetUsageCommand";
                    global::Xamarin.Forms.BindingBase bindingBase = ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.BindingBase>)bindingExtension).ProvideValue(null);
                    ResetGesture.SetBinding(global::Xamarin.Forms.TapGestureRecognizer.CommandProperty, bindingBase);
                }
                ResetButton.GestureRecognizers.Add(ResetGesture);
                // The reset button is a direct child of the root, between the header and the
                // consumables block.
                ProductControlMaintenanceViewRoot.Children.Add(ResetButton);
                // A 20-unit margin separates this block from the reset button, and the 20-unit
                // spacing separates its heading from the list.
                AvailableConsumables.SetValue(global::Xamarin.Forms.View.MarginProperty, new global::Xamarin.Forms.Thickness(0D, 20D, 0D, 0D));
                AvailableConsumables.SetValue(global::Xamarin.Forms.StackLayout.SpacingProperty, 20D);
                {
                    global::Xamarin.Forms.Xaml.BindingExtension bindingExtension = new global::Xamarin.Forms.Xaml.BindingExtension();
                    bindingExtension.Path = "HasConsumables";
                    global::Xamarin.Forms.BindingBase bindingBase = ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.BindingBase>)bindingExtension).ProvideValue(null);
                    // When HasConsumables is false, the whole block hides, heading and list
                    // together. The list keeps its Consumables binding either way.
                    AvailableConsumables.SetBinding(global::Xamarin.Forms.VisualElement.IsVisibleProperty, bindingBase);
                }
                {
                    global::Xamarin.Forms.Xaml.BindingExtension bindingExtension = new global::Xamarin.Forms.Xaml.BindingExtension();
                    bindingExtension.StringFormat = "AvailableConsumablesContainer_{0}";
                    bindingExtension.Path = "AutomationId";
                    global::Xamarin.Forms.BindingBase bindingBase = ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.BindingBase>)bindingExtension).ProvideValue(null);
                    AvailableConsumables.SetBinding(global::Xamarin.Forms.Element.AutomationIdProperty, bindingBase);
                }
                {
                    global::Xamarin.Forms.Xaml.StaticResourceExtension staticResourceExtension = new global::Xamarin.Forms.Xaml.StaticResourceExtension();
                    staticResourceExtension.Key = "Subhead_White";
                    // The heading's style is looked up with its own short ancestor chain: the
                    // label, its block and the root.
                    object resource = ((global::Xamarin.Forms.Xaml.IMarkupExtension)staticResourceExtension).ProvideValue(CreateServiceProvider(namescope, global::Xamarin.Forms.VisualElement.StyleProperty, 110, 83, AvailableConsumablesLabel, AvailableConsumables, ProductControlMaintenanceViewRoot));
                    AvailableConsumablesLabel.Style = (global::Xamarin.Forms.Style)resource;
                }
                {
                    global::Xamarin.Forms.Xaml.BindingExtension bindingExtension = new global::Xamarin.Forms.Xaml.BindingExtension();
                    bindingExtension.Path = "ConsumableLabelHeaderText";
                    global::Xamarin.Forms.BindingBase bindingBase = ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.BindingBase>)bindingExtension).ProvideValue(null);
                    // The heading text is bound, so the item chooses what the header reads.
                    AvailableConsumablesLabel.SetBinding(global::Xamarin.Forms.Label.TextProperty, bindingBase);
                }
                {
                    global::Xamarin.Forms.Xaml.BindingExtension bindingExtension = new global::Xamarin.Forms.Xaml.BindingExtension();
                    bindingExtension.StringFormat = "AvailableConsumables_{0}";
                    bindingExtension.Path = "AutomationId";
                    global::Xamarin.Forms.BindingBase bindingBase = ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.BindingBase>)bindingExtension).ProvideValue(null);
                    AvailableConsumablesLabel.SetBinding(global::Xamarin.Forms.Element.AutomationIdProperty, bindingBase);
                }
                AvailableConsumables.Children.Add(AvailableConsumablesLabel);
                ConsumablesList.SetValue(global::Obroria.Controls.GridViewList.StrideProperty, 1);
                {
                    global::Xamarin.Forms.Xaml.BindingExtension bindingExtension = new global::Xamarin.Forms.Xaml.BindingExtension();
                    bindingExtension.Path = "Consumables";
                    global::Xamarin.Forms.BindingBase bindingBase = ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.BindingBase>)bindingExtension).ProvideValue(null);
                    // The list's items come from the item's Consumables collection, each one shown
                    // through the template built below.
                    ConsumablesList.SetBinding(global::Obroria.Controls.GridViewList.ItemsSourceProperty, bindingBase);
                }
                {
                    global::Xamarin.Forms.Xaml.BindingExtension bindingExtension = new global::Xamarin.Forms.Xaml.BindingExtension();
                    bindingExtension.StringFormat = "ConsumableList_{0}";
                    bindingExtension.Path = "AutomationId";
                    global::Xamarin.Forms.BindingBase bindingBase = ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.BindingBase>)bindingExtension).ProvideValue(null);
                    ConsumablesList.SetBinding(global::Xamarin.Forms.Element.AutomationIdProperty, bindingBase);
                }
                {
                    // The list's item template is built here, so each consumable widget inherits
                    // this row's position in the tree.
                    global::Xamarin.Forms.DataTemplate template = new global::Xamarin.Forms.DataTemplate();
                    ConsumableWidgetTemplate templateLoader = new ConsumableWidgetTemplate();
                    // The new array holds four local ancestors followed by the inherited ones. For
                    // example, three inherited entries give length 7: template, ConsumablesList,
                    // AvailableConsumables, this row's root, then the three copied entries.
                    object[] templateParents = new object[parentValues.Length + 4];
                    // Inherited entries start at index 4, after the nearest ancestors, keeping the
                    // nearest-first order that CreateServiceProvider also uses.
                    global::System.Array.Copy(parentValues, 0, templateParents, 4, parentValues.Length);
                    templateParents[0] = template;
                    templateParents[1] = ConsumablesList;
                    templateParents[2] = AvailableConsumables;
                    templateParents[3] = ProductControlMaintenanceViewRoot;
                    templateLoader.parentValues = templateParents;
                    // The owning view is passed on unchanged, so every nested loader refers to the
                    // same view instance.
                    templateLoader.root = root;
                    ((global::Xamarin.Forms.Internals.IDataTemplate)template).LoadTemplate = new global::System.Func<object>(templateLoader.LoadDataTemplate);
                    // The template is stored on the list, which calls LoadTemplate each time it
                    // needs a widget for an item.
                    ConsumablesList.SetValue(global::Obroria.Controls.GridViewList.ItemTemplateProperty, template);
                }
                AvailableConsumables.Children.Add(ConsumablesList);
                ProductControlMaintenanceViewRoot.Children.Add(AvailableConsumables);
                // The caller gets the fully wired root. Its contents show data only once a binding
                // context is set on it.
                return ProductControlMaintenanceViewRoot;
            }
            
            /// <summary>
            /// Builds the context that markup extensions and converters need: the target property,
            /// the element with its ancestors, the name scope and a source position. The two
            /// integers only feed error reports and do not affect layout.
            /// </summary>
            /// <summary>
            /// The loader of each replacement part in a row's consumables list.
            /// </summary>
            private sealed class ConsumableWidgetTemplate {
                internal object[] parentValues;
                internal ProductControlMaintenanceView root;
                /// <summary>
                /// Each widget is produced by the static
                /// MaintenanceItemTemplates.CreateConsumableWidget, so every call returns whatever
                /// that factory builds for one list item.
                /// </summary>
                internal object LoadDataTemplate() => MaintenanceItemTemplates.CreateConsumableWidget();
            }

            /// <summary>
            /// For example, the call for the percentage font passes PercentageLabel, type, left,
            /// stackLayout6 and the root, five elements. With n inherited entries, the combined
            /// array has 5 + n entries, the label first.
            /// </summary>
            private global::System.IServiceProvider CreateServiceProvider(global::Xamarin.Forms.Internals.INameScope namescope, object targetProperty, int lineNumber, int linePosition, params object[] elements) {
                // The order matters: the target element first, then its enclosing layouts outward,
                // then inherited ancestors. A resource lookup that walks this list finds the
                // nearest definition first.
                object[] objectAndParents = new object[elements.Length + parentValues.Length];
                global::System.Array.Copy(elements, 0, objectAndParents, 0, elements.Length);
                global::System.Array.Copy(parentValues, 0, objectAndParents, elements.Length, parentValues.Length);
                // One provider object holds the target, the property and the name scope. It
                // answers both the target-value and the reference queries, so named lookups search
                // this row's scope.
                global::Xamarin.Forms.Xaml.Internals.SimpleValueTargetProvider valueTargetProvider = new global::Xamarin.Forms.Xaml.Internals.SimpleValueTargetProvider(objectAndParents, targetProperty, namescope);
                global::Xamarin.Forms.Xaml.Internals.XamlServiceProvider serviceProvider = new global::Xamarin.Forms.Xaml.Internals.XamlServiceProvider();
                serviceProvider.Add(typeof(global::Xamarin.Forms.Xaml.IProvideValueTarget), valueTargetProvider);
                serviceProvider.Add(typeof(global::Xamarin.Forms.Xaml.IReferenceProvider), valueTargetProvider);
                serviceProvider.Add(typeof(global::Xamarin.Forms.Xaml.IXmlLineInfoProvider), new global::Xamarin.Forms.Xaml.Internals.XmlLineInfoProvider(new global::Xamarin.Forms.Xaml.XmlLineInfo(lineNumber, linePosition)));
                return serviceProvider;
            }
        }
    }
}
