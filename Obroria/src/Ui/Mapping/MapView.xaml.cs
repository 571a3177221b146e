/*
 * Draws a robot map on a SkiaSharp canvas (background bitmap, cleaning path and map nodes) and
 * places the dock and robot overlay views over it. Bindable properties feed the view, and several
 * of them schedule a repaint that runs OnCanvasPaintSurface. MR.Gestures handlers turn touch
 * points from view units into canvas pixels and then, through the shared MapViewState matrix, into
 * map coordinates to drag, rotate, pan, pinch or tap. Taps change SelectedNodes under clean-area
 * rules and can push a value to an observable when an incompatible zone is tapped. Each paint also
 * recomputes HasDockOverlap and writes it back through its two-way binding.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Runtime.CompilerServices;
using MR.Gestures;
using Plugin.Settings;
using ReactiveUI;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Shapes;
using Xamarin.Forms.Xaml;
using System.Collections.Specialized;

namespace Obroria.Ui.Mapping
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MapView : MR.Gestures.ContentView
    {
        /// <summary>
        /// Changes to the background, path, dock and robot locations and the incompatible zone list
        /// all go to OnMapPropertyChanged, which only schedules a repaint.
        /// </summary>
        public static readonly BindableProperty MapBackgroundProperty = BindableProperty.Create(
            nameof(MapBackground), 
            typeof(SKBitmap), 
            typeof(MapView),
            propertyChanged:OnMapPropertyChanged);

        public static readonly BindableProperty MapPathProperty = BindableProperty.Create(
            nameof(MapPath), 
            typeof(SKPath), 
            typeof(MapView),
            propertyChanged:OnMapPropertyChanged);

        public static readonly BindableProperty DockLocationProperty = BindableProperty.Create(
            nameof(DockLocation), 
            typeof(SKPoint?), 
            typeof(MapView),
            propertyChanged:OnMapPropertyChanged);

        public static readonly BindableProperty RobotLocationProperty = BindableProperty.Create(
            nameof(RobotLocation), 
            typeof(SKPoint?), 
            typeof(MapView),
            propertyChanged:OnMapPropertyChanged);

        /// <summary>
        /// Turning this on mirrors the value into state and attaches OnTapped. Turning it off
        /// detaches OnTapped, so taps stop changing the selection.
        /// </summary>
        public static readonly BindableProperty IsEditableProperty =
            BindableProperty.Create(nameof(IsEditableProperty),
                                    typeof(bool),
                                    typeof(MapView),
                                    default(bool),
                                    propertyChanged: OnIsEditablePropertyChanged);

        /// <summary>
        /// Has no change callback. It is read only while painting and tapping, so a new value shows
        /// up at the next repaint.
        /// </summary>
        public static readonly BindableProperty CleanAreaModeEnabledProperty = BindableProperty.Create(
            nameof(CleanAreaModeEnabledProperty), 
            typeof(bool),
            typeof(MapView),
            default(bool));

        /// <summary>
        /// Defaults to 1. A value of 1 or less makes clean-area taps replace the selection, and a
        /// larger value makes them toggle membership.
        /// </summary>
        public static readonly BindableProperty SelectedCleanAreasLimitProperty = BindableProperty.Create(
            nameof(SelectedCleanAreasLimitProperty),
            typeof(int),
            typeof(MappingWidget),
            1,
            BindingMode.OneWay);

        /// <summary>
        /// Copied into state.MapScale by its callback. This does not trigger a repaint by itself.
        /// </summary>
        public static readonly BindableProperty MapScaleProperty = BindableProperty.Create(
            nameof(MapScaleProperty), 
            typeof(double), 
            typeof(MapView),
            1.0,
            propertyChanged: OnMapScalePropertyChanged);

        /// <summary>
        /// Multiplies the bitmap's pixel size to get its drawn size; for example, a 400x300 bitmap
        /// with ratio 1.5 is drawn at 600x450.
        /// </summary>
        public static readonly BindableProperty MapRatioProperty = BindableProperty.Create(
            nameof(MapRatioProperty),
            typeof(double),
            typeof(MapView),
            defaultValue: 1.0);

        /// <summary>
        /// Set by every paint pass to show whether any node other than a keep-in zone covers the
        /// dock, and pushed to bound consumers.
        /// </summary>
        public static readonly BindableProperty HasDockOverlapProperty = BindableProperty.Create(
            nameof(HasDockOverlapProperty), 
            typeof(bool), 
            typeof(MapView),
            false,
            BindingMode.TwoWay);

        /// <summary>
        /// When true, state reloads its cached matrix. When false, the matrix is reset to identity,
        /// which removes any pan, rotation or zoom. The pan, rotate and pinch handlers do nothing
        /// while this is false.
        /// </summary>
        public static readonly BindableProperty IsMapMovableProperty = BindableProperty.Create(
            nameof(IsMapMovableProperty),
            typeof(bool),
            typeof(MapView),
            null,
            BindingMode.TwoWay, 
            propertyChanged: OnIsMapMovablePropertyChanged);

        /// <summary>
        /// The pulse animation's repeat callback reads this value, so setting it false ends the
        /// pulse after the current cycle.
        /// </summary>
        public static readonly BindableProperty IsRobotChimingProperty = BindableProperty.Create(
            nameof(IsRobotChimingProperty), 
            typeof(bool), 
            typeof(MapView),
            false,
            BindingMode.TwoWay, 
            propertyChanged: OnIsRobotChimingPropertyChanged);

        /// <summary>
        /// Zone ids that clean-area selection must reject. A List raises no change notice when
        /// mutated in place, so only assigning a new list triggers a repaint.
        /// </summary>
        public static readonly BindableProperty IncompatibleZoneIdListProperty = BindableProperty.Create(
            nameof(IncompatibleZoneIdListProperty), 
            typeof(List<int>), 
            typeof(MapView),
            new List<int>(), 
            BindingMode.TwoWay, 
            propertyChanged: OnMapPropertyChanged);


        /// <summary>
        /// Starts at false. It emits true when an incompatible zone is tapped and false when a
        /// keep-in zone is accepted, and a new subscriber gets the latest value at once.
        /// </summary>
        private BehaviorSubject<bool> _incompatibleZoneTapped;

        /// <summary>
        /// Shared by painting and the gesture handlers: it holds the map matrix, canvas scale and
        /// rotation, the computed rects and the node being dragged or rotated.
        /// </summary>
        MapViewState state;

        /// <summary>
        /// Cleared while a finger is down so the overlays jump to their new positions instead of
        /// animating, and set again in OnUp once no touches remain.
        /// </summary>
        bool AnimateLocation = true;

        public SKBitmap MapBackground 
        {
            get { return (SKBitmap)GetValue(MapBackgroundProperty); }
            set { SetValue(MapBackgroundProperty, value); }
        }

        public SKPath MapPath
        {
            get { return (SKPath)GetValue(MapPathProperty); }
            set { SetValue(MapPathProperty, value); }
        }

        public SKPoint? DockLocation
        {
            get { return (SKPoint?)GetValue(DockLocationProperty); }
            set { SetValue(DockLocationProperty, value); }
        }

        public SKPoint? RobotLocation
        {
            get { return (SKPoint?)GetValue(RobotLocationProperty); }
            set { SetValue(RobotLocationProperty, value); }
        }

        public bool IsEditable 
        {
            get { return (bool)GetValue(IsEditableProperty); }
            set { SetValue(IsEditableProperty, value); }
        }

        public bool CleanAreaModeEnabled
        {
            get { return (bool)GetValue(CleanAreaModeEnabledProperty); }
            set { SetValue(CleanAreaModeEnabledProperty, value); }
        }


        public int SelectedCleanAreasLimit
        {
            get { return (int)GetValue( SelectedCleanAreasLimitProperty ); }
            set { SetValue( SelectedCleanAreasLimitProperty, value ); }
        }

        public double MapScale
        {
            get { return (double)GetValue(MapScaleProperty); }
            set { SetValue(MapScaleProperty, value); }
        }


        public double MapRatio
        {
            get { return (double)GetValue(MapRatioProperty); }
            set { SetValue(MapRatioProperty, value); }
        }


        public bool HasDockOverlap
        {
            get { return (bool)GetValue(HasDockOverlapProperty); }
            set { SetValue(HasDockOverlapProperty, value); }
        }

        public bool IsMapMovable
        {
            get { return (bool)GetValue(IsMapMovableProperty); }
            set { SetValue(IsMapMovableProperty, value); }
        }

        public bool IsRobotChiming
        {
            get { return (bool)GetValue(IsRobotChimingProperty); }
            set { SetValue(IsRobotChimingProperty, value); }
        }

        public List<int> IncompatibleZoneIdList
        {
            get { return (List<int>)GetValue(IncompatibleZoneIdListProperty); }
            set { SetValue(IncompatibleZoneIdListProperty, value); }
        }

        /// <summary>
        /// Posts the invalidate to the main thread, so the repaint request runs on the UI thread
        /// whichever thread set the value.
        /// </summary>
        public static void OnMapPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            
            Device.BeginInvokeOnMainThread(() => {
                var mapView = (MapView)bindable;
                mapView.Canvas.InvalidateSurface();
            });
        }

        /// <summary>
        /// The handler is removed before it is conditionally added, so repeated true values never
        /// attach OnTapped twice.
        /// </summary>
        public static void OnIsEditablePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var mapView = (MapView)bindable;
            mapView.state.IsEditable = (bool)newValue;
            mapView.Tapped -= mapView.OnTapped;
            if ((bool)newValue)
                mapView.Tapped += mapView.OnTapped;
        }

        public static void OnIsMapMovablePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var mapView = (MapView)bindable;
            if ((bool)newValue)
                mapView.state.GetCachedMatrix();
            else
                mapView.state.MapMatrix = SKMatrix.Identity;
        }

        public static void OnMapScalePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var mapView = (MapView)bindable;
            mapView.state.MapScale = (double)newValue;
        }

        /// <summary>
        /// Setting the property to the value it already holds does not fire this callback again, so
        /// the assignment does not loop. The repaint lets the paint pass start the pulse.
        /// </summary>
        public static void OnIsRobotChimingPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            Device.BeginInvokeOnMainThread(() => {
                var mapView = (MapView)bindable;
                mapView.IsRobotChiming = (bool)newValue;
                mapView.Canvas.InvalidateSurface();
            });
        }

        /// <summary>
        /// The collection subscriptions make adding or removing nodes, or changing the selection,
        /// repaint the canvas.
        /// </summary>
        public MapView()
        {
            InitializeComponent();
            state = new MapViewState();
            RobotChimeCirclePulse.Fill = new SolidColorBrush( ObroriaColor.Cyan);
            RobotChimeCirclePulse.Stroke = new SolidColorBrush(ObroriaColor.Cyan);
            _incompatibleZoneTapped = new BehaviorSubject<bool>(false);
            MapNodes.CollectionChanged += MapNodes_CollectionChanged;
            SelectedNodes.CollectionChanged += SelectedNodes_CollectionChanged;
        }

        private void MapNodes_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            Canvas.InvalidateSurface();
        }

        private void SelectedNodes_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            Canvas.InvalidateSurface();
        }



        /// <summary>
        /// Delivers values on RxApp.MainThreadScheduler so subscribers can touch UI directly.
        /// </summary>
        public IObservable<bool> IncompatibleZoneTappedObservable()
        {
            return _incompatibleZoneTapped
                .ObserveOn(RxApp.MainThreadScheduler);
        }

        public ObservableCollection<MapNode> MapNodes{ get; } = new ObservableCollection<MapNode>();

        public ObservableCollection<MapNode> SelectedNodes { get; set; } = new ObservableCollection<MapNode>();

        const int LOCATION_ANIMATION_TIME_MS = 500;

        const int CHIME_PULSE_ANIMATION_TIME_MS = 2000;

        const double MAX_PULSE_OPACITY = .6;

        /// <summary>
        /// A single paint object reused across frames; its stroke width is set on each paint from
        /// the display density.
        /// </summary>
        readonly SKPaint CleaningPathPaint = new SKPaint()
        {
            Style = SKPaintStyle.Stroke,
            Color = ObroriaColor.MapPathColor.ToSKColor()
        };

        /// <summary>
        /// Drawing order matters: background first, then path and zones, so later layers cover
        /// earlier ones. Overlay views are positioned afterward in view units.
        /// </summary>
        public void OnCanvasPaintSurface(object sender, SKPaintSurfaceEventArgs e)
        {
            // Until a background exists nothing is cleared or drawn, and the overlays keep their
            // previous state.
            if (MapBackground == null)
                return;

            SKImageInfo info = e.Info;
            SKSurface surface = e.Surface;
            SKCanvas canvas = surface.Canvas;
            canvas.Clear();
            // The background, path and zones all share this matrix, so pan, rotate and pinch move
            // them together.
            canvas.SetMatrix( state.MapMatrix );

            float mapWidth = (float)(MapBackground.Width * MapRatio);
            float mapHeight = (float)(MapBackground.Height * MapRatio);

            // The bitmap is centered horizontally and pushed down 30 pixels. For example, a
            // 1080x1920 canvas with a 600x450 map gives left 240 and top (1470/2)+30 = 765.
            float mapLeft = (info.Width - mapWidth) / 2f;
            float mapTop = (info.Height - mapHeight) / 2f + 30;
            float mapRight = mapLeft + mapWidth;
            float mapBottom = mapTop + mapHeight;

            // MapRect uses a different vertical offset: half of 30×density. With density 3 the top
            // is (1470+90)/2 = 780. It is stored for state and not used for drawing here.
            float mapCenterLeft = (info.Width - mapWidth) / 2f;
            float mapCenterTop = (float)(((info.Height - mapHeight) + 30 * DeviceDisplay.MainDisplayInfo.Density) / 2);
            state.MapRect = new SKRect(mapCenterLeft, mapCenterTop, mapCenterLeft + mapWidth, mapCenterTop + mapHeight);

            // The pan bounds are inset by 20% of the map size on each side, with an extra
            // 30×density at the top. A 600-wide map insets 120 px from the left and right.
            float clipRight = mapWidth * 0.2f;
            float clipBottom = mapHeight * 0.2f;
            SKRect clipBounds = new SKRect(clipRight, (float)(clipBottom + 30 * DeviceDisplay.MainDisplayInfo.Density), info.Width - clipRight, info.Height - clipBottom);
            state.MapPanBoundsRect = clipBounds;

            canvas.DrawBitmap(MapBackground, new SKRect(0, 0, MapBackground.Width, MapBackground.Height),
            new SKRect(mapLeft, mapTop, mapRight, mapBottom));

            if (MapPath != null)
            {
                // 1.5 device-independent units converted to pixels.
                CleaningPathPaint.StrokeWidth = (float)(1.5 *  DeviceDisplay.MainDisplayInfo.Density);
                canvas.DrawPath(MapPath, CleaningPathPaint);
            }

            if (DockLocation != null)
            {
                // The dock point goes through the map matrix into canvas pixels, then into view
                // units for the overlay's translation. Half the image size is subtracted to center
                // it.
                var locationPoint = CanvasToScreen( state.MapMatrix.MapPoint( (SKPoint)DockLocation) );
                DockImage.Scale = state.CanvasScale; 
                // The dock image animates only if it is already visible and no finger is down; its
                // first appearance snaps into place.
                if (AnimateLocation && DockImage.IsVisible)
                    DockImage.TranslateTo(locationPoint.X - DockImage.Width/2, locationPoint.Y  - DockImage.Height / 2, LOCATION_ANIMATION_TIME_MS);
                else
                {
                    DockImage.TranslationX = locationPoint.X - DockImage.Width / 2;
                    DockImage.TranslationY = locationPoint.Y - DockImage.Height / 2;
                }
                DockImage.IsVisible = true;
            } 
            else
                DockImage.IsVisible = false;

            if (RobotLocation != null)
            {
                // The robot image and the chime pulse get the same treatment as the dock, moving
                // together.
                var locationPoint = CanvasToScreen(state.MapMatrix.MapPoint((SKPoint)RobotLocation));
                RobotImage.Scale = state.CanvasScale;
                if (AnimateLocation && RobotImage.IsVisible)
                {
                    RobotImage.TranslateTo(locationPoint.X - RobotImage.Width / 2, locationPoint.Y - RobotImage.Height / 2, LOCATION_ANIMATION_TIME_MS);
                    RobotChimeCirclePulse.TranslateTo(locationPoint.X - RobotChimeCirclePulse.Width / 2, locationPoint.Y - RobotChimeCirclePulse.Height / 2, LOCATION_ANIMATION_TIME_MS);
                }
                else
                {
                    RobotImage.TranslationX = locationPoint.X - RobotImage.Width / 2;
                    RobotImage.TranslationY = locationPoint.Y - RobotImage.Height / 2;
                    RobotChimeCirclePulse.TranslationX = RobotImage.TranslationX;
                    RobotChimeCirclePulse.TranslationY = RobotImage.TranslationY;
                }
                RobotImage.IsVisible = true;
            }
            else
            {
                RobotImage.IsVisible = false;
            }
            // The pulse scale follows the robot image even when the robot is hidden.
            RobotChimeCirclePulse.Scale = RobotImage.Scale;

            // Named to match CircleFadeInPulse. Checking it prevents a new pulse animation from
            // being started on every repaint.
            bool isPulseRunning = this.AnimationIsRunning("RobotLocationPulse");
            if (RobotImage.IsVisible && IsRobotChiming && !isPulseRunning)
            {
                CircleFadeInPulse(RobotChimeCirclePulse);
            }
            
            // Restores back to this count after zone drawing, keeping the map matrix set above.
            int count = canvas.Save();

            // A selected zone found in the incompatible list is dropped here, and only the first
            // selected node is checked. Clear raises CollectionChanged, which requests another
            // repaint.
            if (SelectedNodes.Count > 0 && SelectedNodes.FirstOrDefault() != null)
            {
                int nodeId = SelectedNodes.Select(node => (int)node.Id).FirstOrDefault();
                if (IncompatibleZoneIdList.Contains(nodeId))
                    SelectedNodes.Clear();
            }

            // Zone nodes are drawn before other nodes. Within each group the unselected nodes come
            // first, since false sorts before true, so selected nodes are drawn on top.
            DrawZones(canvas, MapNodes.OrderBy(i => i.GetType() == typeof(MapZoneNode) ? 0 : 1)
            .ThenBy(x => SelectedNodes.Contains(x)));


            // A "Has Dock Overlap" attribute needs to be set
            var zoneOverlapsDock = 
                DockLocation != null &&
                MapNodes.Any(n =>
                    (n.GetType() != typeof(MapZoneNode) ||
                    !((MapZoneNode)n).IsKeepIn()) &&
                    (n.HitTest(((SKPoint)DockLocation).X, ((SKPoint)DockLocation).Y, true)));
            // Uses the raw dock map coordinates: any node that is not a keep-in zone and hit-tests
            // at the dock sets the flag.
            HasDockOverlap = zoneOverlapsDock;

            canvas.RestoreToCount(count);
        }

        void DrawZones(SKCanvas canvas, IEnumerable<MapNode> nodes)
        {
            foreach (var node in nodes)
            {
                // True in clean-area mode when every selected node is temporary. Keep-in zones use
                // it to decide transparency.
                var isMultiZone = (CleanAreaModeEnabled
                                   && SelectedNodes.Count > 0
                                   && SelectedNodes.All(selectedNode => selectedNode.Temporary));
                var nodeIsSelected = SelectedNodes.Contains(node);

                // Only exact MapZoneNode instances match, not subclasses. Keep-in zones become
                // transparent when they are incompatible, or when they are not temporary and
                // either the map is not editable or clean-area multi-zone selection is active;
                // other zones become transparent whenever clean-area mode is on.
                if (node.GetType() == typeof(MapZoneNode))
                {
                    // Runs when a zone is in SelectedNodes but its own IsSelected flag is still
                    // false. Each path point is projected through the matrix and keyed by its
                    // index.
                    if (!((MapZoneNode)node).IsSelected && nodeIsSelected)
                    {
                        var canvasPoints = new Dictionary<int, SKPoint>();
                        int numberOfConvertedPoints = 0;
                        foreach (var point in ((MapZoneNode)node).Path.Points)
                        {
                            var convertedPoint = CanvasToMap(point, false); //ZONES ARE GIVEN BACK UNINVERTED
                            canvasPoints[numberOfConvertedPoints] = convertedPoint;
                            numberOfConvertedPoints++;
                        }
                        // The two points with the smallest projected Y form the top edge. For
                        // example, Y values 50, 10, 80, 20 at indexes 0 to 3 give Item1 = 1 and
                        // Item2 = 3. This needs at least two points.
                        var sortedDictionaryValues = canvasPoints.Values.OrderBy(point => point.Y).ToList();
                        foreach (var key in canvasPoints.Keys)
                        {
                            if (canvasPoints[key] == sortedDictionaryValues[0])
                            {
                                ((MapZoneNode)node).ZoneTopEdgePointIndexes.Item1 = key;
                            }
                            else if (canvasPoints[key] == sortedDictionaryValues[1])
                            {
                                ((MapZoneNode)node).ZoneTopEdgePointIndexes.Item2 = key;
                            }
                        }
                    }

                    ((MapZoneNode)node).IsTransparent = ((MapZoneNode)node).IsKeepIn() ?  
                                                            !((!(CleanAreaModeEnabled && isMultiZone) || node.Temporary) 
                                                                && (IsEditable || node.Temporary)) || IncompatibleZoneIdList.Contains((int)((MapZoneNode)node).Id) 
                                                            : CleanAreaModeEnabled;
                    ((MapZoneNode)node).CleanAreaModeEnabled = CleanAreaModeEnabled;
                    ((MapZoneNode)node).RotationDegree = state.CanvasRotationDegree;
                }
                // Draw receives the selection flag computed here, not the node's own IsSelected.
                node.Draw(canvas, nodeIsSelected);
            }
        }

        void UpdateSelectedNodes(MapNode tappedNode)
        {
            if (CleanAreaModeEnabled)
            {
                var isMultiZone = (CleanAreaModeEnabled
                                  && SelectedNodes.Count > 0
                                  && SelectedNodes.All(selectedNode => selectedNode.Temporary));

                var isZoneNode = tappedNode?.GetType() == typeof(MapZoneNode);

                // Tapping empty space, or a zone that is not keep-in, clears the selection only in
                // single-select mode. With a higher limit such taps fall through and change
                // nothing.
                if ((tappedNode == null || (isZoneNode && !((MapZoneNode)tappedNode).IsKeepIn())) && (SelectedCleanAreasLimit <= 1))
                {
                    SelectedNodes.Clear();
                }
                else if (tappedNode != null && IncompatibleZoneIdList.Contains((int)tappedNode.Id))
                {
                    // The selection is emptied and subscribers are told an incompatible zone was
                    // tapped.
                    SelectedNodes.Clear();
                    _incompatibleZoneTapped.OnNext(true);
                }
                else
                {
                    // Only keep-in zones can be selected in clean-area mode. Single-select
                    // replaces the selection, and multi-select toggles the tapped zone in or out.
                    if (tappedNode != null && isZoneNode && ((MapZoneNode)tappedNode).IsKeepIn())
                    {
                        _incompatibleZoneTapped.OnNext(false);
                        if (SelectedCleanAreasLimit <= 1)
                        {
                            SelectedNodes.Clear();
                            SelectedNodes.Add(tappedNode);
                        }
                        else
                        {
                            if (SelectedNodes.Contains(tappedNode))
                                SelectedNodes.Remove(tappedNode);
                            else
                                SelectedNodes.Add(tappedNode);
                        }
                    }
                }
            }
            else
            {
                // Outside clean-area mode the tapped node replaces the selection. A tap on empty
                // space adds null, which the paint pass and OnDown check for.
                SelectedNodes.Clear();
                SelectedNodes.Add(tappedNode);
            }
        }


        /// <summary>
        /// Divides by pixels per view unit. On a 1080 px canvas in a 360-unit view the ratio is 3,
        /// so x = 540 becomes 180.
        /// </summary>
        public SKPoint CanvasToScreen(SKPoint canvasPoint)
        {
            var widthRatio = Canvas.CanvasSize.Width / Canvas.Width ;
            var heightRatio = Canvas.CanvasSize.Height / Canvas.Height;
            return new SKPoint(
                (float)(canvasPoint.X / widthRatio),
                (float)(canvasPoint.Y / heightRatio));
        }

        /// <summary>
        /// Multiplies by the same ratio that CanvasToScreen divides by, so the two are inverses.
        /// </summary>
        public SKPoint ScreenToCanvas(SKPoint screenPoint)
        {
            var widthRatio = Canvas.CanvasSize.Width / Canvas.Width;
            var heightRatio = Canvas.CanvasSize.Height / Canvas.Height;
            return new SKPoint(
                (float)(widthRatio * screenPoint.X), 
                (float)(heightRatio * screenPoint.Y));
        }

        /// <summary>
        /// With invertMap true this undoes the map matrix (canvas pixels to map coordinates). With
        /// false it applies the matrix forward (map coordinates to canvas pixels).
        /// </summary>
        public SKPoint CanvasToMap(SKPoint canvasPoint, bool invertMap = true)
        {
            return invertMap ? 
                state.MapMatrix.Invert().MapPoint(canvasPoint) :
                state.MapMatrix.MapPoint(canvasPoint);
        }

        public float GetCanvasScale()
        {
            return state.CanvasScale;
        }

        /// <summary>
        /// Dragging starts only when editing, and only on the first selected node. In clean-area
        /// mode that node must be temporary.
        /// </summary>
        public void OnDown(object sender, DownUpEventArgs e)
        {
            AnimateLocation = false;
            var selectedNode = SelectedNodes.FirstOrDefault();
            if (IsEditable)
            {
                if (state != null && selectedNode != null && !(CleanAreaModeEnabled && !selectedNode.Temporary)) 
                {
                    // The first touch that hits the node starts the drag and ends the loop. A
                    // touch on a zone's rotate handle sets RotatingNode but keeps the loop going,
                    // so a later touch can still start a drag.
                    foreach (var point in e.Touches)
                    {
                        var screenPoint = ScreenToCanvas( new SKPoint((float)point.X, (float)point.Y) );
                        var mapPoint = CanvasToMap(screenPoint, true);
                        if (selectedNode.HitTest(mapPoint.X, mapPoint.Y, false))
                        {
                            state.DraggingNode = selectedNode;
                            state.DraggingNode.SetDraggingPoint( mapPoint);

                            break;
                        }
                        else if (selectedNode is MapZoneNode && ((MapZoneNode)selectedNode).RotateTest(mapPoint.X, mapPoint.Y))
                        {
                            state.RotatingNode = (MapZoneNode)selectedNode;
                        }
                    }
                }
            }
        }

        public void OnUp(object sender, DownUpEventArgs e)
        {
            if (IsEditable)
            {
                // A wall's drag point is cleared as well, so no endpoint stays attached to the
                // finger.
                if (state.DraggingNode is MapWallNode wall)
                    wall.DraggingPoint = null;

                state.DraggingNode = null;
                state.RotatingNode = null;
            }

            // Animation resumes only when every remaining touch is one being lifted now. With two
            // fingers down and one lifted, 2 − 1 = 1, so it stays off.
            if (e.Touches.Length - e.TriggeringTouches.Length == 0)
                AnimateLocation = true;
        }

        public void OnTapped(object sender, TapEventArgs e)
        {
            SKPoint pointTapped = ScreenToCanvas( e.Center.ToSKPoint() );
            // The hit test runs in canvas pixels on copies of both lists, so TapCanvas works on
            // snapshots rather than the live collections.
            MapNode tappedNode = state.TapCanvas(pointTapped,
               MapNodes.ToList(), SelectedNodes.ToList());

            UpdateSelectedNodes(tappedNode);
            Canvas.InvalidateSurface();
        }

        public void OnPanning(object sender, PanEventArgs e)
        {
            if (IsMapMovable)
            {
                // The pan delta is scaled from view units to canvas pixels before the map is
                // shifted.
                var norm =  ScreenToCanvas( e.DeltaDistance.ToSKPoint() );
                state.DragMap((float)norm.X, (float)norm.Y);
                Canvas.InvalidateSurface();
            }
        }

        public void OnRotating(object sender, MR.Gestures.RotateEventArgs e)
        {
            if (IsMapMovable)
            {
                // The rotation pivots around the gesture center, converted to canvas pixels.
                state.RotateAbout((float)e.DeltaAngle, ScreenToCanvas( e.Center.ToSKPoint()) );
                Canvas.InvalidateSurface();
            }
        }

        private void OnPinching(object sender, MR.Gestures.PinchEventArgs e)
        {
            if (IsMapMovable)
            {
                // The zoom is applied about the pinch center, converted to canvas pixels.
                state.Pinch((float)e.DeltaScale, 
                       ScreenToCanvas(e.Center.ToSKPoint()));
                Canvas.InvalidateSurface();
            }
        }

        /// <summary>
        /// Over 2000 ms the opacity ramps linearly from 0 to 0.6 in the first half and back to 0 in
        /// the second. The animation repeats while IsRobotChiming is true and is built on the main
        /// thread.
        /// </summary>
        void CircleFadeInPulse(Ellipse shape)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                Animation animate = new Animation();
                animate.Add(0, 0.5, new Animation((v) => shape.Opacity = v, 0, MAX_PULSE_OPACITY, Easing.Linear));
                animate.Add(0.5, 1, new Animation((v) => shape.Opacity = v, MAX_PULSE_OPACITY, 0, Easing.Linear));
                animate.Commit(this, "RobotLocationPulse", length: CHIME_PULSE_ANIMATION_TIME_MS, rate: 1, repeat: () => IsRobotChiming);
            });
        }
    }
}
