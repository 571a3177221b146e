/*
 * Hosts a MapView and feeds it robot map data: bindable properties bring in the map image, dock
 * and robot poses, cleaning path and zone lists, and their change callbacks set Requires* flags
 * and call UpdateMap. UpdateMap sizes the map to the view and rebuilds the MapView's nodes in
 * screen coordinates. Conversion between map-relative coordinates and screen points goes through
 * MappingUtils plus this class's Ratio and centring offsets, so UpdateMap must have laid out a map
 * before any conversion gives meaningful positions. Edits made on the MapView flow back the other
 * way: UpdateAreaListData writes node geometry into the PolygonStamped objects held in
 * AreaListData and TemporaryCleanAreas, and selection changes rebuild SelectedAreas and raise
 * events. Boolean and area-type properties such as SaveAreaListData and AddNewArea act as commands
 * whose callbacks add zones or save, then notify listeners through the events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Obroria.RobotCore.Models.Mapping;
using Obroria.RobotCore.Mqtt.Translators.MappingTranslators;
using Obroria.Ui.Mapping;
using Obroria.Utils;
using Obroria.Utils.Mapping;
using RobSharper.Ros.MessageEssentials;
using Xamarin.Essentials;
using Xamarin.Forms;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using StructuredLogging;

namespace Obroria.Ui.Mapping
{
    using Point = Xamarin.Forms.Point;

    public partial class MappingWidget : ContentView
    {
        /// <summary>
        /// A new map marks every layer dirty in its callback, because every screen position depends
        /// on the Ratio and offsets that the map sets.
        /// </summary>
        public static readonly BindableProperty MapUpdateDataProperty = BindableProperty.Create(nameof(MapUpdateData), typeof(MapUpdateData), typeof(MappingWidget), propertyChanged: OnMapUpdateDataChanged);
        public static readonly BindableProperty DockLocationDataProperty = BindableProperty.Create(nameof(DockLocationData), typeof(MapLocationData), typeof(MappingWidget), propertyChanged: OnDockLocationDataChanged);
        public static readonly BindableProperty RobotLocationDataProperty = BindableProperty.Create(nameof(RobotLocationData), typeof(MapLocationData), typeof(MappingWidget), propertyChanged: OnRobotLocationDataChanged);
        /// <summary>
        /// Path and zone-list changes mark only their own layer and call UpdateMap, which leaves
        /// the map image, dock and robot untouched.
        /// </summary>
        public static readonly BindableProperty CleaningPathDataProperty = BindableProperty.Create(nameof(CleaningPathData), typeof(MapCleaningPathData), typeof(MappingWidget), propertyChanged: OnCleaningPathDataChanged);
        public static readonly BindableProperty AreaListDataProperty = BindableProperty.Create(nameof(AreaListData), typeof(MapAreaListData), typeof(MappingWidget), propertyChanged: OnAreaListDataChanged);

        /// <summary>
        /// defaultValueCreator gives each widget its own empty list. AddNewKeepInZone and
        /// PopulateMapNode change this list in place, which does not run
        /// OnTemporaryCleanAreasChanged. Only assigning a different list instance runs it.
        /// </summary>
        public static readonly BindableProperty TemporaryCleanAreasProperty = BindableProperty.Create(nameof(TemporaryCleanAreasProperty), typeof(List<PolygonStamped>), typeof(MappingWidget), null, propertyChanged: OnTemporaryCleanAreasChanged, defaultValueCreator: bindable => new List<PolygonStamped>());
        public static readonly BindableProperty SelectedAreasProperty = BindableProperty.Create(nameof(SelectedAreasProperty), typeof(List<PolygonStamped>), typeof(MappingWidget), null, propertyChanged: OnSelectedAreasChanged, defaultValueCreator: bindable => new List<PolygonStamped>());
        /// <summary>
        /// Registered with propertyChanging, so the callback runs before the new value is stored
        /// and must read newValue rather than the property getter.
        /// </summary>
        public static readonly BindableProperty SelectedCleanAreasLimitProperty = BindableProperty.Create(nameof(SelectedCleanAreasLimitProperty), typeof(int), typeof(MappingWidget), 1, propertyChanging: OnSelectedCleanAreasLimitPropertyChanged);
        public static readonly BindableProperty IsEditableProperty = BindableProperty.Create(nameof(IsEditableProperty), typeof(bool), typeof(MappingWidget), false, propertyChanging: OnIsEditableChanged);
        public static readonly BindableProperty CleanAreaModeEnabledProperty = BindableProperty.Create(nameof(CleanAreaModeEnabledProperty), typeof(bool), typeof(MapView), false, propertyChanged: OnCleanAreasModeEnabledPropertyChanged);
        public static readonly BindableProperty TemporaryZonesHiddenProperty = BindableProperty.Create(nameof(TemporaryZonesHiddenProperty), typeof(bool), typeof(MappingWidget), false, propertyChanged: OnTemporaryZonesHiddenPropertyChanged);
        public static readonly BindableProperty IsMapMovableProperty = BindableProperty.Create(nameof(IsMapMovableProperty), typeof(bool), typeof(MapView), null, propertyChanged: OnIsMapMovablePropertyChanged);
        public static readonly BindableProperty IsRobotChimingProperty = BindableProperty.Create(nameof(IsRobotChimingProperty), typeof(bool), typeof(MapView), true, propertyChanged: OnIsRobotChimingPropertyChanged);
        public static readonly BindableProperty IncompatibleZoneIdListProperty = BindableProperty.Create(nameof(IncompatibleZoneIdListProperty), typeof(List<int>), typeof(MapView), new List<int>(), BindingMode.TwoWay, propertyChanged: OnIncompatibleZoneIdListPropertyChanged);

        /// <summary>
        /// Works as a command: each change of value calls AddArea with the new type. Assigning the
        /// type already stored raises no callback, so the same type twice in a row adds one area,
        /// not two.
        /// </summary>
        public static readonly BindableProperty AddNewAreaProperty = BindableProperty.Create(nameof(AddNewAreaProperty), typeof(MappingTranslator.ROSAreaType), typeof(MappingWidget), MappingTranslator.ROSAreaType.AreaTypeMin, defaultBindingMode: BindingMode.TwoWay, propertyChanging: OnAddNewAreaChanged);
        public static readonly BindableProperty AddNewTemporaryAreaProperty = BindableProperty.Create(nameof(AddNewTemporaryAreaProperty), typeof(MappingTranslator.ROSAreaType), typeof(MappingWidget), MappingTranslator.ROSAreaType.AreaTypeMin, propertyChanging: OnAddNewTemporaryAreaChanged);

        /// <summary>
        /// SaveAreaListData and UpdateSelectedAreas act only when set to true. A caller must set
        /// them back to false before another true can trigger them again, because an equal value
        /// raises no callback.
        /// </summary>
        public static readonly BindableProperty SaveAreaListDataProperty = BindableProperty.Create(nameof(SaveAreaListDataProperty), typeof(bool), typeof(MappingWidget), false, propertyChanging: OnSaveAreaListDataChanged);
        public static readonly BindableProperty UpdateSelectedAreasProperty = BindableProperty.Create(nameof(UpdateSelectedAreasProperty), typeof(bool), typeof(MappingWidget), false, propertyChanging: OnUpdateSelectedAreasChanged);

        /// <summary>
        /// Carries the area type that AddArea was asked for, whether or not an area was actually
        /// created for it.
        /// </summary>
        public class MappingWidgetAddedAreaEventArgs : EventArgs
        {
            public readonly MappingTranslator.ROSAreaType AreaAdded;

            public MappingWidgetAddedAreaEventArgs(MappingTranslator.ROSAreaType areaAdded)
            {
                AreaAdded = areaAdded;
            }
        }

        /// <summary>
        /// Raised at the end of every AddArea call, including for types such as Room and CleanSpot
        /// that add nothing.
        /// </summary>
        public event EventHandler<MappingWidgetAddedAreaEventArgs> MapAreaAddedHandler;

        public class MappingWidgetAreaListSavedEventArgs : EventArgs
        {
            public MappingWidgetAreaListSavedEventArgs() { }
        }

        /// <summary>
        /// Raised after SaveAreaListData turns true and the on-screen geometry has been written
        /// into AreaListData.
        /// </summary>
        public event EventHandler<MappingWidgetAreaListSavedEventArgs> MapAreaListSavedHandler;

        public class MappingWidgetSelectedAreasUpdatedEventArgs : EventArgs
        {
            public MappingWidgetSelectedAreasUpdatedEventArgs() { }
        }

        /// <summary>
        /// Raised after UpdateSelectedAreas turns true, once geometry is written back and the zones
        /// are rebuilt.
        /// </summary>
        public event EventHandler<MappingWidgetSelectedAreasUpdatedEventArgs> MapSelectedAreasUpdatedHandler;

        public class MappingWidgetSelectedAreasEventArgs : EventArgs
        {
            public readonly List<PolygonStamped> SelectedAreas;

            public MappingWidgetSelectedAreasEventArgs(List<PolygonStamped> selectedAreas)
            {
                SelectedAreas = selectedAreas;
            }
        }

        /// <summary>
        /// Receives the live SelectedAreas list, not a copy, so a later selection change clears and
        /// refills the same instance.
        /// </summary>
        public event EventHandler<MappingWidgetSelectedAreasEventArgs> MapSelectedAreasHandler;

        public class MappingWidgetDockOverlapEventArgs : EventArgs
        {
            public readonly bool HasDockOverlap;

            public MappingWidgetDockOverlapEventArgs(bool hasDockOverlap)
            {
                HasDockOverlap = hasDockOverlap;
            }
        }

        /// <summary>
        /// Forwards MapView's HasDockOverlap value each time that property changes.
        /// </summary>
        public event EventHandler<MappingWidgetDockOverlapEventArgs> MapDockOverlapHandler;

        /// <summary>
        /// Icon bitmaps keyed by image name. Each is loaded from the embedded resource once per
        /// widget and then shared by every zone using that icon.
        /// </summary>
        private Dictionary<string, SKBitmap> _zoneIconBitmapDictionary = new Dictionary<string, SKBitmap>();
        /// <summary>
        /// Read once per widget. It converts the MapView's size and margins from layout units into
        /// pixels.
        /// </summary>
        private readonly double ScreenDensity = DeviceDisplay.MainDisplayInfo.Density;
        /// <summary>
        /// RequiresMapUpdate stays set while the MapView has no measured height, so
        /// MapView_SizeChanged can lay the map out later.
        /// </summary>
        private bool RequiresMapUpdate = false;
        /// <summary>
        /// The dock and robot flags are cleared only after UpdateMap has applied the pose with a
        /// map background present. A pose that arrives with the map is therefore drawn once the
        /// background is ready.
        /// </summary>
        private bool RequiresDockUpdate = false;
        private bool RequiresRobotUpdate = false;
        private bool RequiresPathUpdate = false;
        private bool RequiresAreaListUpdate = false;

        private System.Reflection.Assembly _assembly;
        /// <summary>
        /// The margins are in layout units and are multiplied by ScreenDensity in UpdateMap. The
        /// vertical margin takes 140 px and the horizontal one 80 px at density 2.
        /// </summary>
        private const int MAP_MARGIN_VERTICAL = 70;
        private const int MAP_MARGIN_HORIZONTAL = 40;
        /// <summary>
        /// New areas are sized as one fifth of the map space's width and height.
        /// </summary>
        private const int DEFAULT_AREA_FACTOR = 5;
        /// <summary>
        /// Temporary clean areas all use this id in their frame id. PopulateMapNode marks any zone
        /// with this id as temporary and gives it the one-time icon.
        /// </summary>
        private const int CleanSpotAreaId = 100;
        /// <summary>
        /// Scale from map image pixels to view pixels. It is computed by UpdateMap and shared by
        /// both coordinate transforms, and stays 1 until a map has been laid out.
        /// </summary>
        private double Ratio = 1f;
        /// <summary>
        /// The MapView's size in pixels at the last layout; both transforms centre the map within
        /// it.
        /// </summary>
        private double MapSpaceHeight;
        private double MapSpaceWidth;

        public MapUpdateData MapUpdateData
        {
            get => (MapUpdateData)GetValue(MapUpdateDataProperty);
            set => SetValue(MapUpdateDataProperty, value);
        }
        
        /// <summary>
        ///  Set up a callback to subscribe to when a map zone with incompatiable conditions was tapped
        /// </summary>
        /// <returns>Stream of tap events</returns>
        public IObservable<bool> IncompatibleZoneTappedObservable()
        { 
            // Passes MapView's stream straight through; this widget adds no filtering.
            return MapView.IncompatibleZoneTappedObservable();
        }

        private static void OnMapUpdateDataChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // A new map invalidates every layer, since dock, robot, path and zone positions were
            // all computed from the previous Ratio and offsets.
            MappingWidget mappingWidget = (MappingWidget)bindable;
            mappingWidget.RequiresMapUpdate = true;
            mappingWidget.RequiresDockUpdate = true;
            mappingWidget.RequiresRobotUpdate = true;
            mappingWidget.RequiresPathUpdate = true;
            mappingWidget.RequiresAreaListUpdate = true;
            mappingWidget.UpdateMap();
        }

        public MapLocationData DockLocationData
        {
            get => (MapLocationData)GetValue(DockLocationDataProperty);
            set => SetValue(DockLocationDataProperty, value);
        }

        private static void OnDockLocationDataChanged(BindableObject bindable, object oldValue, object newValue)
        {
            MappingWidget mappingWidget = (MappingWidget)bindable;
            // Applied at once when possible. If no map is laid out yet, UpdateLocation returns,
            // and the RequiresDockUpdate set by the next map update redraws the dock.
            mappingWidget.UpdateLocation(mappingWidget.DockLocationData, MappingTranslator.ROSEventType.DockPose);
        }

        public MapLocationData RobotLocationData
        {
            get => (MapLocationData)GetValue(RobotLocationDataProperty);
            set => SetValue(RobotLocationDataProperty, value);
        }

        private static void OnRobotLocationDataChanged(BindableObject bindable, object oldValue, object newValue)
        {
            MappingWidget mappingWidget = (MappingWidget)bindable;
            // Same as the dock: an early return here is made good by the next map update, which
            // sets RequiresRobotUpdate.
            mappingWidget.UpdateLocation(mappingWidget.RobotLocationData, MappingTranslator.ROSEventType.RobotPose);
        }

        public MapCleaningPathData CleaningPathData
        {
            get => (MapCleaningPathData)GetValue(CleaningPathDataProperty);
            set => SetValue(CleaningPathDataProperty, value);
        }

        private static void OnCleaningPathDataChanged(BindableObject bindable, object oldValue, object newValue)
        {
            MappingWidget mappingWidget = (MappingWidget)bindable;
            mappingWidget.RequiresPathUpdate = true;
            mappingWidget.UpdateMap();
        }

        public MapAreaListData AreaListData
        {
            get => (MapAreaListData)GetValue(AreaListDataProperty);
            set => SetValue(AreaListDataProperty, value);
        }

        private static void OnAreaListDataChanged(BindableObject bindable, object oldValue, object newValue)
        {
            MappingWidget mappingWidget = (MappingWidget)bindable;
            mappingWidget.RequiresAreaListUpdate = true;
            mappingWidget.UpdateMap();
        }

        public List<PolygonStamped> TemporaryCleanAreas
        {
            get => (List<PolygonStamped>)GetValue(TemporaryCleanAreasProperty);
            set => SetValue(TemporaryCleanAreasProperty, value);
        }

        private static void OnTemporaryCleanAreasChanged(BindableObject bindable, object oldValue, object newValue)
        {
            MappingWidget mappingWidget = (MappingWidget)bindable;
            // When the current selection consists only of temporary nodes, the rebuild below
            // replaces those nodes, so the selection is cleared on the main thread, where
            // MapView's collections are changed. A selection that includes any persistent node is
            // left alone.
            if (mappingWidget.CleanAreaModeEnabled
                && !mappingWidget.TemporaryZonesHidden
                && mappingWidget.MapView.SelectedNodes.Count > 0
                && mappingWidget.MapView.SelectedNodes.All(selectedNode => selectedNode.Temporary == true))
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    mappingWidget.MapView.SelectedNodes.Clear();
                });
            }
            mappingWidget.RequiresAreaListUpdate = true;
            mappingWidget.UpdateMap();
        }

        public List<PolygonStamped> SelectedAreas
        {
            get => (List<PolygonStamped>)GetValue(SelectedAreasProperty);
            set => SetValue(SelectedAreasProperty, value);
        }

        private static void OnSelectedAreasChanged(BindableObject bindable, object oldValue, object newValue)
        {
            MappingWidget mappingWidget = (MappingWidget)bindable;

            // Only an empty list is acted on: it clears MapView's selection, writes on-screen
            // geometry back and rebuilds the zones. A non-empty assignment, as from
            // AddSelectedAreas, leaves the view as it is.
            if ((newValue as List<PolygonStamped>).Count == 0)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    mappingWidget.MapView.SelectedNodes.Clear();
                });

                mappingWidget.RequiresAreaListUpdate = true;
                mappingWidget.UpdateAreaListData();
                mappingWidget.UpdateMap();
            }
        }

        public int SelectedCleanAreasLimit
        {
            get => (int)GetValue(SelectedCleanAreasLimitProperty);
            set => SetValue(SelectedCleanAreasLimitProperty, value);
        }

        private static void OnSelectedCleanAreasLimitPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((MappingWidget)bindable).MapView.SelectedCleanAreasLimit = (int)newValue;
        }

        public bool IsEditable
        {
            get => (bool)GetValue(IsEditableProperty);
            set => SetValue(IsEditableProperty, value);
        }

        private static void OnIsEditableChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((MappingWidget)bindable).MapView.IsEditable = (bool)newValue;
        }

        public bool CleanAreaModeEnabled
        {
            get => (bool)GetValue(CleanAreaModeEnabledProperty);
            set => SetValue(CleanAreaModeEnabledProperty, value);
        }

        private static void OnCleanAreasModeEnabledPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            MappingWidget mappingWidget = (MappingWidget)bindable;
            // Turning the mode on assigns a fresh empty list. The new instance runs
            // OnTemporaryCleanAreasChanged, which rebuilds the zones without any leftover
            // temporary areas.
            mappingWidget.MapView.CleanAreaModeEnabled = (bool)newValue;

            if ((bool)newValue == true)
            {
                mappingWidget.TemporaryCleanAreas = new List<PolygonStamped>();
            }
        }

        public bool TemporaryZonesHidden
        {
            get => (bool)GetValue(TemporaryZonesHiddenProperty);
            set => SetValue(TemporaryZonesHiddenProperty, value);
        }

        private static void OnTemporaryZonesHiddenPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            MappingWidget mappingWidget = (MappingWidget)bindable;
            // UpdateMap filters temporary zones by TemporaryZonesHidden, so any change to it needs
            // a full zone rebuild.
            mappingWidget.RequiresAreaListUpdate = true;
            mappingWidget.UpdateMap();
        }

        public bool IsMapMovable
        {
            get => (bool)GetValue(IsMapMovableProperty);
            set => SetValue(IsMapMovableProperty, value);
        }

        private static void OnIsMapMovablePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((MappingWidget)bindable).MapView.IsMapMovable = (bool)newValue;
        }

        public bool IsRobotChiming
        {
            get => (bool)GetValue(IsRobotChimingProperty);
            set => SetValue(IsRobotChimingProperty, value);
        }

        private static void OnIsRobotChimingPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((MappingWidget)bindable).MapView.IsRobotChiming = (bool)newValue;
        }

        public List<int> IncompatibleZoneIdList
        {
            get => (List<int>)GetValue(IncompatibleZoneIdListProperty);
            set => SetValue(IncompatibleZoneIdListProperty, value);
        }

        private static void OnIncompatibleZoneIdListPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((MappingWidget)bindable).MapView.IncompatibleZoneIdList = (List <int>)newValue;
        }

        public MappingTranslator.ROSAreaType AddNewArea
        {
            get => (MappingTranslator.ROSAreaType)GetValue(AddNewAreaProperty);
            set => SetValue(AddNewAreaProperty, value);
        }

        private static void OnAddNewAreaChanged(BindableObject bindable, object oldValue, object newValue)
        {
            MappingWidget mappingWidget = (MappingWidget)bindable;
            // Adds a persistent area of the new type; the callback runs before the value is
            // stored.
            mappingWidget.AddArea((MappingTranslator.ROSAreaType)newValue);
        }

        public MappingTranslator.ROSAreaType AddNewTemporaryArea
        {
            get => (MappingTranslator.ROSAreaType)GetValue(AddNewTemporaryAreaProperty);
            set => SetValue(AddNewTemporaryAreaProperty, value);
        }

        private static void OnAddNewTemporaryAreaChanged(BindableObject bindable, object oldValue, object newValue)
        {
            MappingWidget mappingWidget = (MappingWidget)bindable;
            // Same as AddNewArea, but the area is created as temporary; only clean-area types
            // honour that flag in AddArea.
            mappingWidget.AddArea((MappingTranslator.ROSAreaType)newValue, true);
        }

        public bool SaveAreaListData
        {
            get => (bool)GetValue(SaveAreaListDataProperty);
            set => SetValue(SaveAreaListDataProperty, value);
        }

        private static void OnSaveAreaListDataChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // Geometry moved on screen lives only in MapView nodes until UpdateAreaListData copies
            // it into the AreaListData polygons, which listeners then read.
            if ((bool)newValue == true)
            {
                MappingWidget mappingWidget = (MappingWidget)bindable;
                mappingWidget.UpdateAreaListData();
                mappingWidget.MapAreaListSavedHandler?.Invoke(mappingWidget, new MappingWidgetAreaListSavedEventArgs());
            }
        }
        public bool UpdateSelectedAreas
        {
            get => (bool)GetValue(UpdateSelectedAreasProperty);
            set => SetValue(UpdateSelectedAreasProperty, value);
        }
        private static void OnUpdateSelectedAreasChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if ((bool)newValue == true)
            {
                MappingWidget mappingWidget = (MappingWidget)bindable;
                // Writes geometry back, then rebuilds every zone node. PopulateMapNode re-selects
                // nodes whose polygon is in SelectedAreas before listeners are told.
                mappingWidget.RequiresAreaListUpdate = true;
                mappingWidget.UpdateAreaListData();
                mappingWidget.UpdateMap();
                mappingWidget.MapSelectedAreasUpdatedHandler?.Invoke(mappingWidget, new MappingWidgetSelectedAreasUpdatedEventArgs());
            }
        }

        public MappingWidget()
        {
            InitializeComponent();
            // Selection and HasDockOverlap changes on the MapView are the two paths by which user
            // actions reach this widget's events.
            MapView.PropertyChanged += MapView_PropertyChanged;
            MapView.SelectedNodes.CollectionChanged += SelectedNodes_CollectionChanged;
            // The assembly is kept for loading zone icons from embedded resources in
            // PopulateMapNode.
            _assembly = GetType().GetTypeInfo().Assembly;
        }

        /// <summary>
        /// Every type that creates an area first runs UpdateAreaListData. Edits to existing nodes
        /// are then stored in their PolygonStamped, because a later UpdateMap rebuilds all nodes
        /// from those objects. Types without a creating case add nothing.
        /// </summary>
        private void AddArea(MappingTranslator.ROSAreaType areaType, bool temporary = false)
        {
            switch (areaType)
            {
                case MappingTranslator.ROSAreaType.CleanAreaDry:
                case MappingTranslator.ROSAreaType.CleanAreaWet:
                case MappingTranslator.ROSAreaType.CleanAreaBoth:
                    UpdateAreaListData();
                    AddNewKeepInZone(temporary, areaType);
                    break;
                case MappingTranslator.ROSAreaType.KeepOutDry:
                case MappingTranslator.ROSAreaType.KeepOutWet:
                case MappingTranslator.ROSAreaType.KeepOutBoth:
                    UpdateAreaListData();
                    // Every keep-out type reaches the same method, which always creates a
                    // KeepOutBoth zone.
                    AddNewKeepOutZone();
                    break;
                case MappingTranslator.ROSAreaType.Room:
                    break;
                case MappingTranslator.ROSAreaType.VirtualWall:
                    UpdateAreaListData();
                    AddNewVirtualWall();
                    break;
                case MappingTranslator.ROSAreaType.CleanSpot:
                    break;
            }
            MapAreaAddedHandler?.Invoke(this, new MappingWidgetAddedAreaEventArgs(areaType));
        }

        /// <summary>
        /// A null polygon, meaning the node had no matching data, is ignored. In clean area mode
        /// clean areas accumulate for multi-selection. Otherwise each call replaces the list with a
        /// single item, so the last node processed wins.
        /// </summary>
        private void AddSelectedAreas(PolygonStamped polygonStamped, MappingTranslator.ROSAreaType areaType)
        {
            if (polygonStamped == null)
            {
                return;
            }
            if (CleanAreaModeEnabled == true && IsCleanArea(areaType) == true)
            {
                SelectedAreas.Add(polygonStamped);
            }
            else
            {
                // Assigning a new non-empty list runs OnSelectedAreasChanged, which does nothing
                // for a non-empty value.
                SelectedAreas = new List<PolygonStamped>() { polygonStamped };
            }
        }

        private PolygonStamped GetPolygonStampedFromList(List<PolygonStamped> list, MapNode mapNode)
        {
            // Matches the node to a polygon by the area id that MappingUtils reads from the frame
            // id, and returns null when nothing matches.
            return list.FirstOrDefault(listItem => (uint)mapNode.Id == MappingUtils.GetAreaId(listItem.Header.Frame_id));
        }

        private void SelectedNodes_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Clearing in place raises no property callback. The list is then refilled from the
            // nodes MapView currently has selected.
            SelectedAreas.Clear();
            foreach (MapNode mapNode in MapView.SelectedNodes)
            {
                switch (mapNode)
                {
                    case MapZoneNode mapZoneNode:
                        if (mapZoneNode.IsKeepIn())
                        {
                            // A temporary node is looked up among TemporaryCleanAreas, any other
                            // keep-in node among the persisted clean areas of all three types.
                            var areaList = mapZoneNode.Temporary == true ? TemporaryCleanAreas : ConcatCleanAreas();
                            AddSelectedAreas(GetPolygonStampedFromList(areaList, mapNode), MappingTranslator.ROSAreaType.CleanAreaBoth);
                        }
                        else
                        {
                            AddSelectedAreas(GetPolygonStampedFromList(ConcatKeepOuts(), mapNode), MappingTranslator.ROSAreaType.KeepOutBoth);
                        }
                        break;
                    case MapWallNode mapWallNode:
                        AddSelectedAreas(GetPolygonStampedFromList(AreaListData.VirtualWallPolygonsStamped, mapNode), MappingTranslator.ROSAreaType.VirtualWall);
                        break;
                    default:
                        // Any other node type clears the selection outside clean area mode. The
                        // empty list runs OnSelectedAreasChanged, which queues a clear of
                        // MapView's selection and a zone rebuild.
                        if (!CleanAreaModeEnabled)
                            SelectedAreas = new List<PolygonStamped>();
                        break;
                }
            }
            // A single selection gets a fresh stamp. Since UpdateMap orders zones by stamp, the
            // selected zone is then added after all others on the next rebuild.
            if (!CleanAreaModeEnabled && SelectedAreas.Any())
            {
                var selectedArea = SelectedAreas.FirstOrDefault();
                if (selectedArea != null) selectedArea.Header.Stamp = (DateTime)RosTime.FromDateTime(DateTime.UtcNow);
            }
            MapSelectedAreasHandler?.Invoke(this, new MappingWidgetSelectedAreasEventArgs(SelectedAreas));
        }

        private void MapView_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Other MapView property changes are ignored here.
            if (e.PropertyName == MapView.HasDockOverlapProperty.PropertyName )
            {
                MapDockOverlapHandler?.Invoke(this, new MappingWidgetDockOverlapEventArgs(MapView.HasDockOverlap));
            }
        }

        /// <summary>
        /// Copies the current screen geometry of every MapView node back into its PolygonStamped,
        /// converting screen points to map-relative ones. It returns at once when the MapView or
        /// its node list is missing.
        /// </summary>
        private void UpdateAreaListData()
        {
            if (MapView?.MapNodes == null)
            {
                return;
            }
            foreach (var node in this.MapView.MapNodes)
            {
                PolygonStamped polygonStamped;

                switch (node)
                {
                    case MapZoneNode mapZoneNode:
                        // All temporary areas share CleanSpotAreaId, so the first temporary
                        // polygon is taken for a temporary node.
                        if (mapZoneNode.Temporary)
                            polygonStamped = TemporaryCleanAreas.FirstOrDefault();
                        else if (mapZoneNode.IsKeepIn())
                        {
                            polygonStamped = ConcatCleanAreas().FirstOrDefault(keepInItem =>
                            {
                                // Extracts the digits after "ai" in the frame id and drops those
                                // two letters with Substring(2), so "at3,ai1234" gives "ai1234"
                                // and then 1234.
                                uint.TryParse(Regex.Match(keepInItem.Header.Frame_id, @"(ai)[0-9^]*").Value.Substring(2), out var result);
                                return result == node.Id;
                            });
                        }
                        else
                        {
                            polygonStamped = ConcatKeepOuts().FirstOrDefault(keepOutItem =>
                            {
                                uint.TryParse(Regex.Match(keepOutItem.Header.Frame_id, @"(ai)[0-9^]*").Value.Substring(2), out var result);
                                return result == node.Id;
                            });
                        }
                        // Nodes with no matching polygon are skipped, so geometry that exists only
                        // in MapView is not saved.
                        if (polygonStamped != null)
                        {
                            var mappedPoints = TransformToMapRelativePoints(mapZoneNode.Path.Points.ToList());
                            // Geometry within one resolution step of the stored points keeps its
                            // old stamp and points. A save without real movement therefore does
                            // not change rebuild order, which follows the stamps.
                            if (!ContainsPoints(mappedPoints, polygonStamped))
                            {
                                polygonStamped.Header.Stamp = (DateTime)RosTime.FromDateTime(DateTime.UtcNow);
                                polygonStamped.Polygon.Points = mappedPoints;
                            }
                        }
                        break;
                    case MapWallNode mapWallNode:
                        polygonStamped = AreaListData.VirtualWallPolygonsStamped.FirstOrDefault(vWallItem =>
                        {
                            uint.TryParse(Regex.Match(vWallItem.Header.Frame_id, @"(ai)[0-9^]*").Value.Substring(2), out var result);
                            return result == node.Id;
                        });
                        if (polygonStamped != null)
                        {
                            // A wall is stored as its two endpoints in the order Point1, Point2.
                            var mappedPoints = TransformToMapRelativePoints(new List<SKPoint>() { mapWallNode.Point1, mapWallNode.Point2 });
                            if (!ContainsPoints(mappedPoints, polygonStamped))
                            {
                                polygonStamped.Header.Stamp = (DateTime)RosTime.FromDateTime(DateTime.UtcNow);
                                polygonStamped.Polygon.Points = mappedPoints;
                            }
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Returns true when every given point has some stored point within Resolution on both
        /// axes; the point order does not matter and an empty input returns true. With Resolution
        /// 0.05, a stored point (1.00, 2.00) matches a new point (1.03, 1.98), but not (1.06,
        /// 2.00).
        /// </summary>
        private bool ContainsPoints(List<Point32> points, PolygonStamped polygonStamped)
        {
            foreach (var point in points)
            {
                bool contains = polygonStamped.Polygon.Points.Any(collectionPoint => Math.Abs(collectionPoint.X - point.X) <= MapUpdateData.Resolution && Math.Abs(collectionPoint.Y - point.Y) <= MapUpdateData.Resolution);
                if (!contains)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Converts map-relative coordinates to screen points. The point that MappingUtils returns
        /// is scaled by Ratio and shifted so the scaled image sits centred in the map space. Every
        /// call in this class passes false, so the density divisor is 1. With Ratio 4 and a 600 x
        /// 1000 px map space holding a 130 x 200 px image, offsets are 40 and 130, so image point
        /// (10, 20) lands at (80, 210).
        /// </summary>
        private Point
            GetTransformedFromMapRelativeCoordinates(double oldX, double oldY, bool requiresScreenDensity, double additionalXOffset = 0, double additionalYOffset = 0)
        {
            double screenDensity = requiresScreenDensity == true ? ScreenDensity : 1;
            var point = MappingUtils.TransformFromMapRelativeCoordinates(oldX, oldY, MapUpdateData);
            double mapSpaceXOffset = ((MapSpaceWidth - MapView.MapBackground.Width * Ratio) / screenDensity - additionalXOffset) / 2;
            // The extra vertical shift of 30 is applied in both transforms, so each undoes the
            // other exactly.
            double mapSpaceYOffset = ((MapSpaceHeight - MapView.MapBackground.Height * Ratio) / screenDensity - additionalYOffset) / 2 + 30;
            double x = (point.X / screenDensity) * Ratio + mapSpaceXOffset;
            double y = (point.Y / screenDensity) * Ratio + mapSpaceYOffset;
            return new Point(x, y);
        }

        /// <summary>
        /// Inverse of GetTransformedFromMapRelativeCoordinates: it removes the offsets and divides
        /// by Ratio before MappingUtils converts to map-relative coordinates. With the numbers
        /// above, screen (80, 210) gives ((80 - 40) / 4, (210 - 130) / 4) = (10, 20).
        /// </summary>
        private Point 
            GetTransformedToMapRelativeCoordinates(double oldX, double oldY, bool requiresScreenDensity, double additionalXOffset = 0, double additionalYOffset = 0)
        {
            double screenDensity = requiresScreenDensity == true ? ScreenDensity : 1;
            double mapSpaceXOffset = ((MapSpaceWidth - MapView.MapBackground.Width * Ratio) / screenDensity - additionalXOffset) / 2;
            double mapSpaceYOffset = ((MapSpaceHeight - MapView.MapBackground.Height * Ratio) / screenDensity - additionalYOffset) / 2 + 30;
            var newX = (oldX - mapSpaceXOffset)/Ratio * screenDensity;
            var newY = (oldY - mapSpaceYOffset)/Ratio * screenDensity;
            var tempPoint = MappingUtils.TransformToMapRelativeCoordinates(newX, newY, MapUpdateData);
            return new Point(tempPoint.X, tempPoint.Y);
        }

        private void UpdateLocation(MapLocationData locationData, MappingTranslator.ROSEventType eventType)
        {
            // Returns silently when there is no map data, no laid-out background, no location or
            // no header. UpdateMap applies the pose later through the Requires* flags.
            if ((MapUpdateData == null) ||
                (MapView.MapBackground == null) ||
                (locationData == null) ||
                (locationData.ObroriaHeader == null))
            {
                return;
            }

            var point = GetTransformedFromMapRelativeCoordinates(locationData.X, locationData.Y, false);

            switch (eventType)
            {
                case MappingTranslator.ROSEventType.DockPose:
                    // The screen-space result is handed to the MapView as an SKPoint for drawing.
                    MapView.DockLocation = new SKPoint((float)point.X, (float)point.Y);
                    break;
                case MappingTranslator.ROSEventType.RobotPose:
                    MapView.RobotLocation = new SKPoint((float)point.X, (float)point.Y);
                    break;
                default:
                    // Only dock and robot poses are placed here; any other event type is only
                    // logged.
                    StructuredLogger.Debug($"Unapplicable ROS event type: {eventType}");
                    break;
            }
        }

        /// <summary>
        /// Rebuilds whatever the Requires* flags mark as stale. The map image comes first because
        /// every other layer's screen position depends on its Ratio and offsets.
        /// </summary>
        private void UpdateMap()
        {
            if (RequiresMapUpdate)
            {
                var mapBackground = MappingUtils.HandleMapDataContent(MapUpdateData);
                if (mapBackground != null)
                {
                    // A height of -1 means the MapView has not been laid out. Returning here keeps
                    // RequiresMapUpdate set so MapView_SizeChanged can retry, and skips all other
                    // layers for now.
                    if (MapView.Height == -1)
                        return;

                    MapSpaceHeight = MapView.Height * ScreenDensity;
                    MapSpaceWidth = MapView.Width * ScreenDensity;
                    double marginY = MAP_MARGIN_VERTICAL * ScreenDensity;
                    double marginX = MAP_MARGIN_HORIZONTAL * ScreenDensity;
                    // The map fills the space minus its margins on whichever axis is tighter. For
                    // a 300 x 500 dp view at density 2 holding a 130 x 200 px image: (1000 - 140)
                    // / 200 = 4.3 and (600 - 80) / 130 = 4.0, so Ratio = 4.0.
                    MapView.MapRatio = Ratio = Math.Min((MapSpaceHeight - marginY) / mapBackground.Height,
                        (MapSpaceWidth - marginX) / mapBackground.Width);
                    // MapScale combines Ratio with the map's Resolution; with Ratio 4.0 and
                    // Resolution 0.05 it is 80.
                    MapView.MapScale = Ratio / MapUpdateData.Resolution;
                    MapView.MapBackground = mapBackground;
                }
                // Cleared even when the map data yielded no background, so that data is not
                // processed again until a new map or size change.
                RequiresMapUpdate = false;
            }

            // The other layers need both map data and a laid-out background, because they go
            // through the coordinate transforms.
            if (MapUpdateData != null &&
                MapView.MapBackground != null &&
                MapView != null)
            {
                if (DockLocationData != null && RequiresDockUpdate)
                {
                    UpdateLocation(DockLocationData, MappingTranslator.ROSEventType.DockPose);
                    RequiresDockUpdate = false;
                }

                if (RobotLocationData != null && RequiresRobotUpdate)
                {
                    UpdateLocation(RobotLocationData, MappingTranslator.ROSEventType.RobotPose);
                    RequiresRobotUpdate = false;
                }

                // A path is drawn only when its header is present; a null path removes any path
                // shown.
                if (CleaningPathData != null && CleaningPathData.ObroriaHeader != null && RequiresPathUpdate)
                {
                    PopulateCleaningPathData();
                }
                else if (CleaningPathData == null && RequiresPathUpdate)
                {
                    MapView.MapPath = null;
                }

                // All zone and wall nodes are rebuilt from the data objects. PopulateMapNode also
                // re-applies selection from SelectedAreas.
                if (AreaListData != null && AreaListData.ObroriaHeader != null && RequiresAreaListUpdate)
                {
                    // For now clear and re-apply every time
                    MapView.MapNodes.Clear();

                    // Clean areas and keep-outs are merged and sorted by stamp, so the most
                    // recently stamped zone is added last.
                    var polygonStampedZonesList = ConcatCleanAreas().Concat(ConcatKeepOuts()).OrderBy(polygonStamped => polygonStamped.Header.Stamp).ToList();
                    foreach (var polygonStamped in polygonStampedZonesList)
                    {
                        // We hide all temporary zones when TemporaryZonesHidden = true so they are not re-drawn with the RequireAreaListUpdate and wouldn't update it manually
                        if (TemporaryZonesHidden && MappingUtils.HasTemporaryAreaId(polygonStamped))
                            continue;

                        PopulateMapNode(polygonStamped);
                    }
                    // Applies the temporary CleanAreas ONLY if CleanAreaModeEnabled = true and TemporaryZonesHidden = false (otherwise no temporary zones would exist)
                    if (CleanAreaModeEnabled && !TemporaryZonesHidden)
                    {
                        foreach (var polygonStamped in TemporaryCleanAreas)
                        {
                            // The true flag makes each of these nodes temporary whatever its area
                            // id.
                            PopulateMapNode(polygonStamped, true);
                        }
                    }
                    // Walls are added after all zones and are not sorted by stamp.
                    foreach (var polygonStamped in AreaListData.VirtualWallPolygonsStamped)
                    {
                        PopulateMapNode(polygonStamped);
                    }
                }
            }
        }

        /// <summary>
        /// Builds one polyline through the poses in order: the first pose starts the path and each
        /// later pose adds a straight segment. An empty pose list gives an empty path.
        /// </summary>
        private void PopulateCleaningPathData()
        {
            var path = new SKPath();
            for (int i = 0; i < CleaningPathData.Poses.Count; i++)
            {
                var pose = CleaningPathData.Poses[i];
                var point = GetTransformedFromMapRelativeCoordinates(pose.Position.X, pose.Position.Y, false);
                var skPoint = new SKPoint((float) point.X, (float) point.Y);
                if (i == 0)
                    path.MoveTo(skPoint);
                else
                    path.LineTo(skPoint);
            }
            MapView.MapPath = path;
            // Cleared only here, so a path update waiting for a header stays pending.
            RequiresPathUpdate = false;
        }

        /// <summary>
        /// Creates one MapView node from a PolygonStamped. Zone types carry both screen and
        /// map-relative corner arrays; walls carry both forms of their two endpoints. When selected
        /// is true the new node is selected at once.
        /// </summary>
        private void PopulateMapNode(PolygonStamped polygonStamped, bool temporary = false, bool selected = false)
        {
            List<SKPoint> skPointsScreen = new List<SKPoint>();
            List<SKPoint> skPointsMap = new List<SKPoint>();

            var areaId = MappingUtils.GetAreaId(polygonStamped.Header.Frame_id);
            var areaType = MappingUtils.GetAreaType(polygonStamped.Header.Frame_id);
            // An invalid id or type, or an id already in MapNodes, skips the polygon. Ids are
            // unique among nodes, so only one of several areas sharing CleanSpotAreaId is shown.
            if (areaId < 0 || areaType < 0 || MapView?.MapNodes?.Where(node => (uint)node.Id == areaId)?.FirstOrDefault() != null)
            {
                // If the area is invalid or already exists in the collection, we skip adding it
                return;
            }
            
            switch ((MappingTranslator.ROSAreaType) areaType)
            {
                case MappingTranslator.ROSAreaType.CleanAreaWet:
                case MappingTranslator.ROSAreaType.CleanAreaDry:
                case MappingTranslator.ROSAreaType.CleanAreaBoth:
                case MappingTranslator.ROSAreaType.KeepOutWet:
                case MappingTranslator.ROSAreaType.KeepOutDry:
                case MappingTranslator.ROSAreaType.KeepOutBoth:
                    for (int i = 0; i < polygonStamped.Polygon.Points.Count; i++)
                    {
                        var point32 = polygonStamped.Polygon.Points[i];
                        var point = GetTransformedFromMapRelativeCoordinates(point32.X, point32.Y, false);
                        SKPoint skPoint = new SKPoint((float) point.X, (float) point.Y);
                        skPointsScreen.Add(skPoint);
                        skPointsMap.Add(new SKPoint(point32.X, point32.Y));
                    }

                    var mapZoneType = ConvertAreaType((MappingTranslator.ROSAreaType) areaType);
                    // Temporary zones and zones with CleanSpotAreaId use the one-time icon; other
                    // zones use the icon for their zone type.
                    var imageName = (temporary || areaId == CleanSpotAreaId) ? "one_time_zone" : MapZoneNode.GetImageSourceForZone(mapZoneType);

                    SKBitmap bitmap;
                    if (_zoneIconBitmapDictionary.ContainsKey(imageName))
                    {
                        bitmap = _zoneIconBitmapDictionary[imageName];
                    }
                    else
                    {
                        bitmap = Obroria.Utils.SKImageUtils.getSKBitmapFromEmbeddedResource("Obroria.Resources.Images." + imageName + ".png", _assembly);
                        _zoneIconBitmapDictionary[imageName] = bitmap;
                    }
                    var mapZoneNode = new MapZoneNode((uint)areaId, mapZoneType, temporary || areaId == CleanSpotAreaId, bitmap, skPointsMap.ToArray(), skPointsScreen.ToArray());

                    MapView.MapNodes.Add(mapZoneNode);

                    // In clean area mode a persistent clean area is added to the existing
                    // selection. Any other selected zone replaces the whole selection with itself.
                    if (SelectedAreas.Contains(polygonStamped) || selected == true)
                    {
                        if (CleanAreaModeEnabled && IsCleanArea((MappingTranslator.ROSAreaType) areaType) && !temporary)
                        {
                            MapView.SelectedNodes.Add(mapZoneNode);
                        }
                        else
                        {
                            MapView.SelectedNodes.Clear();
                            MapView.SelectedNodes.Add(mapZoneNode);
                        }
                    }

                    // Temporary area modification
                    if (mapZoneNode.Temporary)
                    {
                        // Keeps TemporaryCleanAreas holding this exact instance, replacing an item
                        // with the same id. When UpdateMap iterates TemporaryCleanAreas, the found
                        // item is the same instance, so the list is not changed during that loop.
                        var polygonInList = TemporaryCleanAreas.Find(z => MappingUtils.GetAreaId(z.Header.Frame_id) == areaId);
                        if (!ReferenceEquals(polygonInList, polygonStamped))
                        {
                            if (polygonInList != null)
                            {
                                TemporaryCleanAreas.Remove(polygonInList);
                            }
                            TemporaryCleanAreas.Add(polygonStamped);
                        }
                    }
                    break;
                case MappingTranslator.ROSAreaType.VirtualWall:
                    // A wall uses only the first two points of its polygon, which is what
                    // GetNewPoints produces for walls.
                    var point01 = GetTransformedFromMapRelativeCoordinates(polygonStamped.Polygon.Points[0].X, polygonStamped.Polygon.Points[0].Y, false);
                    var skPoint01 = new SKPoint((float) point01.X, (float) point01.Y);
                    var point02 = GetTransformedFromMapRelativeCoordinates(polygonStamped.Polygon.Points[1].X, polygonStamped.Polygon.Points[1].Y, false);
                    var skPoint02 = new SKPoint((float) point02.X, (float) point02.Y);

                    var mapWallNode = new MapWallNode((uint)areaId, temporary, skPoint01, skPoint02, new SKPoint(polygonStamped.Polygon.Points[0].X, polygonStamped.Polygon.Points[0].Y), new SKPoint(polygonStamped.Polygon.Points[1].X, polygonStamped.Polygon.Points[1].Y));
                    MapView.MapNodes.Add(mapWallNode);
                    // Walls join the selection only outside clean area mode unless selected is
                    // forced, and always replace the whole selection.
                    if ((SelectedAreas.Contains(polygonStamped) && !CleanAreaModeEnabled) || selected == true)
                    {
                        MapView.SelectedNodes.Clear();
                        MapView.SelectedNodes.Add(mapWallNode);
                    }
                    break;
            }
        }

        /// <summary>
        /// Maps the area type to the zone type used for the node's icon and styling. Any type
        /// without a case falls back to KeepOutBoth.
        /// </summary>
        private MapZoneNode.MapZoneType ConvertAreaType(MappingTranslator.ROSAreaType areaType)
        {
            switch (areaType)
            {
                case MappingTranslator.ROSAreaType.CleanAreaWet:
                    return MapZoneNode.MapZoneType.KeepInWet;
                case MappingTranslator.ROSAreaType.CleanAreaDry:
                    return MapZoneNode.MapZoneType.KeepInDry;
                case MappingTranslator.ROSAreaType.CleanAreaBoth:
                    return MapZoneNode.MapZoneType.KeepInBoth;
                case MappingTranslator.ROSAreaType.KeepOutWet:
                    return MapZoneNode.MapZoneType.KeepOutWet;
                case MappingTranslator.ROSAreaType.KeepOutBoth:
                    return MapZoneNode.MapZoneType.KeepOutBoth;
                default:
                    return MapZoneNode.MapZoneType.KeepOutBoth;
            }
        }

        /// <summary>
        /// A temporary area gets the shared CleanSpotAreaId and goes into TemporaryCleanAreas in
        /// place, which runs no callback. A persistent one gets a random id of at least 1000 and
        /// below the given upper bound, and goes into the list for its clean type.
        /// </summary>
        private void AddNewKeepInZone(bool temporary, MappingTranslator.ROSAreaType cleanAreaType)
        {
            // Every clean type uses the same rectangle, so the points requested for CleanAreaDry
            // serve any of them.
            var polygonStamped = new PolygonStamped()
            {
                Header = new Header()
                {
                    Seq = 0,
                    Stamp = (DateTime)RosTime.FromDateTime(DateTime.UtcNow)
                },
                Polygon = new Polygon()
                {
                    Points = GetNewPoints(MappingTranslator.ROSAreaType.CleanAreaDry)
                }
            };
            
            if (temporary)
            {
                polygonStamped.Header.Frame_id = $"at{(int)cleanAreaType},ai{CleanSpotAreaId}";
                TemporaryCleanAreas.Add(polygonStamped);
            }
            else
            {
                polygonStamped.Header.Frame_id = $"at{(int)cleanAreaType},ai{new Random().Next(1000, 0xDBBA0)}";
                switch (cleanAreaType)
                {
                    case MappingTranslator.ROSAreaType.CleanAreaDry:
                        {
                            AreaListData.CleanAreaDryPolygonsStamped.Add(polygonStamped);
                            break;
                        }
                    case MappingTranslator.ROSAreaType.CleanAreaWet:
                        {
                            AreaListData.CleanAreaWetPolygonsStamped.Add(polygonStamped);
                            break;
                        }
                    case MappingTranslator.ROSAreaType.CleanAreaBoth:
                        {
                            AreaListData.CleanAreaBothPolygonsStamped.Add(polygonStamped);
                            break;
                        }
                }
            }
            // The new node is selected at once so the user can start editing it.
            PopulateMapNode(polygonStamped, temporary, true);
        }

        /// <summary>
        /// Every keep-out created here is typed KeepOutBoth and stored in
        /// KeepOutZoneBothPolygonsStamped, with a random id of at least 1000, and is selected at
        /// once.
        /// </summary>
        private void AddNewKeepOutZone()
        {
            var polygonStamped = new PolygonStamped()
            {
                Header = new Header()
                {
                    Frame_id = $"at{(int)MappingTranslator.ROSAreaType.KeepOutBoth},ai{new Random().Next(1000, 0xDBBA0)}",
                    Seq = 0,
                    Stamp = (DateTime)RosTime.FromDateTime(DateTime.UtcNow)
                },
                Polygon = new Polygon()
                {
                    Points = GetNewPoints(MappingTranslator.ROSAreaType.KeepOutBoth)
                }
            };

            AreaListData.KeepOutZoneBothPolygonsStamped.Add(polygonStamped);
            PopulateMapNode(polygonStamped, false, true);
        }

        /// <summary>
        /// A new wall gets two endpoints from GetNewPoints and a random id of at least 1000, and is
        /// selected at once.
        /// </summary>
        private void AddNewVirtualWall()
        {
            var polygonStamped = new PolygonStamped()
            {
                Header = new Header()
                {
                    Frame_id = $"at{(int) MappingTranslator.ROSAreaType.VirtualWall},ai{new Random().Next(1000, 0xDBBA0)}",
                    Seq = 0,
                    Stamp = (DateTime)RosTime.FromDateTime(DateTime.UtcNow)
                },
                Polygon = new Polygon()
                {
                    Points = GetNewPoints(MappingTranslator.ROSAreaType.VirtualWall)
                }
            };

            AreaListData.VirtualWallPolygonsStamped.Add(polygonStamped);
            PopulateMapNode(polygonStamped, false, true);
        }

        /// <summary>
        /// Returns a new list in the order Both, Dry, Wet; adding to the result does not change
        /// AreaListData.
        /// </summary>
        private List<PolygonStamped> ConcatCleanAreas()
        {
            return AreaListData.CleanAreaBothPolygonsStamped
                .Concat(AreaListData.CleanAreaDryPolygonsStamped)
                .Concat(AreaListData.CleanAreaWetPolygonsStamped).ToList();
        }

        /// <summary>
        /// Returns a new list in the order Both, Dry, Wet, like ConcatCleanAreas.
        /// </summary>
        private List<PolygonStamped> ConcatKeepOuts()
        {
            return AreaListData.KeepOutZoneBothPolygonsStamped
                .Concat(AreaListData.KeepOutZoneDryPolygonsStamped)
                .Concat(AreaListData.KeepOutZoneWetPolygonsStamped).ToList();

        }

        /// <summary>
        /// True for the three clean-area types, which allow multi-selection in clean area mode.
        /// </summary>
        private bool IsCleanArea(MappingTranslator.ROSAreaType areaType)
        {
            return (areaType == MappingTranslator.ROSAreaType.CleanAreaBoth ||
                    areaType == MappingTranslator.ROSAreaType.CleanAreaDry ||
                    areaType == MappingTranslator.ROSAreaType.CleanAreaWet);
        }

        private bool IsKeepOut(MappingTranslator.ROSAreaType areaType)
        {
            return (areaType == MappingTranslator.ROSAreaType.KeepOutDry ||
                    areaType == MappingTranslator.ROSAreaType.KeepOutWet ||
                    areaType == MappingTranslator.ROSAreaType.KeepOutBoth);
        }

        /// <summary>
        /// Builds a default shape centred on the map space, converted to map-relative points. Zones
        /// get four corners in the order up-left, down-left, down-right, up-right; walls get only
        /// down-left and up-right, forming a diagonal. With an 800 x 1200 px map space the
        /// rectangle is 160 x 240 around (400, 600).
        /// </summary>
        private List<Point32> GetNewPoints(MappingTranslator.ROSAreaType areaType)
        {
            double rosMapResolution = 1.0f;
            // One step of the canvas scale is the smallest side allowed, so a tiny map space still
            // yields a usable area.
            var stepUnit = rosMapResolution * MapView.MapScale * MapView.GetCanvasScale();
            Point mapCenter = new Point(MapSpaceWidth/2, MapSpaceHeight/2);
            double width = Math.Max(MapSpaceWidth / DEFAULT_AREA_FACTOR, stepUnit);
            double height = Math.Max(MapSpaceHeight / DEFAULT_AREA_FACTOR, stepUnit);
            var skPoints = new List<SKPoint>();

            // The first and third corners are added only for zones, which leaves walls with two
            // points.
            if (IsKeepOut(areaType) || IsCleanArea(areaType))
            {
                skPoints.Add(MapView.CanvasToMap(new SKPoint((float) (mapCenter.X - (width/2)),
                    (float) (mapCenter.Y - (height/2))), true)); // Up-Left
            }

            skPoints.Add(MapView.CanvasToMap(new SKPoint((float) (mapCenter.X - (width/2)),
                (float) (mapCenter.Y + (height/2))), true)); // Down-Left
            if (IsKeepOut(areaType) || IsCleanArea(areaType))
            {
                skPoints.Add(MapView.CanvasToMap(new SKPoint((float) (mapCenter.X + (width/2)),
                    (float) (mapCenter.Y + (height/2))), true)); // Down-Right
            }
            skPoints.Add(MapView.CanvasToMap(new SKPoint((float) (mapCenter.X + (width/2)),
                (float) (mapCenter.Y - (height/2))), true)); // Up-Right

            // Up to here the points are screen points; the inverse transform stores them in
            // map-relative form.
            return TransformToMapRelativePoints(skPoints);
        }

        /// <summary>
        /// Converts each screen point to map-relative coordinates with
        /// GetTransformedToMapRelativeCoordinates and narrows the result to the float fields of
        /// Point32.
        /// </summary>
        private List<Point32> TransformToMapRelativePoints(List<SKPoint> points)
        {
            var point32List = new List<Point32>();
            foreach (var skPoint in points)
            {
                var point = GetTransformedToMapRelativeCoordinates(skPoint.X, skPoint.Y, false);
                point32List.Add(new Point32()
                {
                    X = (float)point.X,
                    Y = (float)point.Y
                });
            }

            return point32List;
        }

        /// <summary>
        /// A size change with a measured height forces the map to be laid out again. It recomputes
        /// Ratio and the map space, then any layers still marked stale.
        /// </summary>
        private void MapView_SizeChanged(object sender, EventArgs e)
        {
            if (MapView.Height != -1)
            {
                RequiresMapUpdate = true;
                UpdateMap();
            }
        }
    }
}
