/*
 * Hosts a LANBEVO map as the Android view for LANBEVOMapView and keeps product pins on it. The
 * handler creates the MapView with the centre marker off. On connect it builds a nested helper
 * that runs the map's OnCreate, subscribes to reload, load-failure and initialization messages,
 * and requests the map asynchronously unless App.Instance.mapInitializationFail is set. Commands
 * from the cross-platform view reach the helper through CommandMapper; the helper moves the
 * camera, reports the camera centre back and redraws pins once OnMapReady has supplied the map.
 * Failures mark the view as failed, hide its map layout and, when location permission is flagged,
 * show a translated alert.
 */
using System;
using System.Collections.Generic;
using Microsoft.Maui.Handlers;
using Android.OS;
using Android.App;
using Android.Content;
using VallaTro.Android;
using VallaTro.AppLog;
using VallaTro.Resx;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices.Sensors;
using Com.Lanbevo.Android.Zms.Maps;
using VallaTro.UI.Views;
using Com.Lanbevo.Android.Zms.Maps.Model;
using Android.OS;
using Android.Graphics;
using VallaTro.UI.Pages;
using System.Collections.ObjectModel;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Platform;
using VallaTro.Service;
using System.Threading.Tasks;
using Microsoft.Maui.ApplicationModel;
using Location = Microsoft.Maui.Devices.Sensors.Location;
using Color = Android.Graphics.Color;
using Label = Com.Lanbevo.Android.Zms.Maps.Model.Label;
using AlertDialog = VallaTro.Service.AlertDialog;

namespace VallaTro.Handlers
{
    public class LANBEVOMapViewHandler : ViewHandler<LANBEVOMapView, Com.Lanbevo.Android.Zms.Maps.MapView>
    {
        /// <summary>
        /// Created in ConnectHandler. The static command methods dereference it, so commands
        /// require the handler to be connected first.
        /// </summary>
        LANBEVOMapHelper helper;


        public LANBEVOMapViewHandler() : base(PropertyMapper, CommandMapper)
        {
        }

        /// <summary>
        /// Saved state handed to the map's OnCreate; because it is static, every handler instance
        /// passes the same bundle.
        /// </summary>
        public static Bundle bundle { get; set; }

        protected override Com.Lanbevo.Android.Zms.Maps.MapView CreatePlatformView()
        {
            LANBEVOMapOptions options = new LANBEVOMapOptions();
            // The centre marker is turned off here and again in OnMapReady through UiSettings.
            options.InvokeCenterMarkerEnabled(false);
            options.InvokeMapType("its-mo");
            return new Com.Lanbevo.Android.Zms.Maps.MapView(Context,options);
        }

        protected override void ConnectHandler(Com.Lanbevo.Android.Zms.Maps.MapView platformView)
        {
            base.ConnectHandler(platformView);
            helper = new LANBEVOMapHelper(MainActivity.Instance, this);

        }



        protected override void DisconnectHandler(Com.Lanbevo.Android.Zms.Maps.MapView platformView)
        {
            if (helper != null)
            {
                // Removes the helper from the three messages it subscribed to, so a disconnected
                // map no longer reacts to reload, failure or initialization requests.
                MessagingCenter.Unsubscribe<LANBEVOMapView>(helper, MessengerKeys.RELOAD_MAP);
                MessagingCenter.Unsubscribe<LANBEVOMapView>(helper, MessengerKeys.LOAD_MAP_FAIL);
                MessagingCenter.Unsubscribe<LANBEVOMapView>(helper, MessengerKeys.MAP_INITIALIZATION);
            }
            platformView.Dispose();
            base.DisconnectHandler(platformView);

        }

        /// <summary>
        /// Command target for switchFocusProductItem; args must be a MapEventArgs for the helper to
        /// read a product position.
        /// </summary>
        public static void switchIconLocation(LANBEVOMapViewHandler handler, LANBEVOMapView mapView, object args)
        {
            handler.helper.switchIconLocation(args as EventArgs);
        }
        public static void refreshLocationProduct(LANBEVOMapViewHandler handler, LANBEVOMapView mapView, object args)
        {
            handler.helper.refreshLocationProduct(mapView);
        }
        public static void refreshMapLocation(LANBEVOMapViewHandler handler, LANBEVOMapView mapView, object args)
        {
            handler.helper.refreshMapLocation(mapView);
        }
        public static void resetCamera(LANBEVOMapViewHandler handler, LANBEVOMapView mapView, object args)
        {
                handler.helper.resetCamera();
        }


        public static IPropertyMapper<LANBEVOMapView, LANBEVOMapViewHandler> PropertyMapper = new PropertyMapper<LANBEVOMapView, LANBEVOMapViewHandler>(ViewHandler.ViewMapper);


        /// <summary>
        /// Maps each LANBEVOMapView command name to a static forwarder. The keys are nameof the
        /// view's members, so renaming a member changes its key.
        /// </summary>
        public static CommandMapper<LANBEVOMapView, LANBEVOMapViewHandler> CommandMapper = new(CommandMapper)
        {
            [nameof(LANBEVOMapView.switchFocusProductItem)] = switchIconLocation,
            [nameof(LANBEVOMapView.RefreshLocationProduct)] = refreshLocationProduct,
            [nameof(LANBEVOMapView.RefreshLocationData)] = refreshMapLocation,
            [nameof(LANBEVOMapView.ResetCameraEventHandler)] = resetCamera,
        };

        /// <summary>
        /// Bridges the Java map callbacks back to .NET. It receives the map in OnMapReady and label
        /// taps in OnTextClick, and it holds the map, the latest view and the pins drawn on it.
        /// </summary>
        class LANBEVOMapHelper : Java.Lang.Object, IOnMapReadyCallback, LANBEVOMap.IOnLabelClickListener
        {
            /// <summary>
            /// Set only in OnMapReady. Before that, refreshLocationProduct only stores the view,
            /// and OnMapReady draws its pins later.
            /// </summary>
            bool lanbevoMapReady = false;
            Context context;
            LANBEVOMapView lanbevoMapView;
            LANBEVOMap lanbevoMap;
            /// <summary>
            /// Pins added by updateMapIcon. refreshPin removes them before redrawing, and the
            /// list's count gives each new pin a rising z-index.
            /// </summary>
            List<Label> pinLabels = new List<Label>();

            private static View View;
            public LANBEVOMapHelper(Context context, LANBEVOMapViewHandler handler)
            {
                this.context = context;

                try
                {
                    // Runs the map's OnCreate with the shared bundle before any map request is
                    // made below.
                    handler.PlatformView.OnCreate(bundle);

                    // RELOAD_MAP retries the map request through LoadMap, LOAD_MAP_FAIL shows the
                    // map-null failure, and MAP_INITIALIZATION retries the SDK initialization.
                    MessagingCenter.Subscribe<LANBEVOMapView>(this, MessengerKeys.RELOAD_MAP, sender =>
                    {
                        LoadMap(handler);
                    });



                    MessagingCenter.Subscribe<LANBEVOMapView>(this, MessengerKeys.LOAD_MAP_FAIL, sender =>
                    {
                        OnMapLoadFailed(true);
                    });

                    MessagingCenter.Subscribe<LANBEVOMapView>(this, MessengerKeys.MAP_INITIALIZATION, sender =>
                    {
                        MapInitialization();
                    });



                    // When the app has recorded a failed map initialization, the map is not
                    // requested and the failure path runs instead. A later MAP_INITIALIZATION
                    // followed by RELOAD_MAP can then retry.
                    if (!App.Instance.mapInitializationFail)
                    {
                        
                        handler.PlatformView.GetMapAsync(this);
                    }
                    else
                    {
                        this.OnMapLoadFailed(true);
                    }
                }
                catch (Exception e)
                {

                    // Any failure during setup is logged and reported as a map-null failure.
                    Log.Debug($"{e}");
                    this.OnMapLoadFailed(true);
                    return;
                }

            }

            /// <summary>
            /// Declared async void, so exceptions are caught here because no caller awaits it. The
            /// initializer runs on a thread-pool thread, and only a result code of 0 clears
            /// mapInitializationFail. It does not request the map itself; a RELOAD_MAP message does
            /// that.
            /// </summary>
            async void MapInitialization() {

                try
                {
                    if (App.Instance.mapInitializationFail)
                    {
                        await Task.Run(() =>
                        {
                            int resultCode = MapInitializer.Initialize(MainActivity.Instance.MainActivityContext, @"core.its-mo.com", @"YOUR_LANBEVO_CLIENT_ID",
                                                 @"YOUR_LANBEVO_SECRET_KEY");
                            if (resultCode == 0)
                            {
                                App.Instance.mapInitializationFail = false;
                            }
                        });
                    }

                }
                catch (Exception e) {
                    this.OnMapLoadFailed(true);
                    Log.Debug($"{e}");
                }
            }

            /// <summary>
            /// Repeats the constructor's map request for retries. An ObjectDisposedException,
            /// raised when the native view is already gone, is only logged with no alert; other
            /// errors take the map-null failure path.
            /// </summary>
            private void LoadMap(LANBEVOMapViewHandler handler)
            {
                try
                {

                    if (!App.Instance.mapInitializationFail)
                    {
                        handler.PlatformView.GetMapAsync(this);
                    }
                    else
                    {
                        this.OnMapLoadFailed(true);
                    }

                }
                catch (ObjectDisposedException odex)
                {
                    Log.Debug($"{odex}");
                }
                catch (Exception e)
                {
                    Log.Debug($"{e}");
                    this.OnMapLoadFailed(true);
                }
            }

            /// <summary>
            /// Centres the camera on the given product while keeping the current zoom. A null
            /// argument, or one that is not a MapEventArgs, throws inside the try and ends in
            /// OnMapLoadFailed without the map-null alert.
            /// </summary>
            public void switchIconLocation(EventArgs e)
            {
                try
                {
                    double la = (e as MapEventArgs).Product.latitude;
                    double lo = (e as MapEventArgs).Product.longitude;

                    if (this.lanbevoMap != null)
                    {
                        this.lanbevoMap.MoveCamera(CameraUpdateFactory.NewLatLngZoom(new LatLng(la, lo), this.lanbevoMap.CameraPosition.Zoom));
                    }

                }
                catch (Exception ex)
                {
                    Log.Debug($"{ex}");
                    this.OnMapLoadFailed();
                }
            }

            /// <summary>
            /// Always stores the latest view, so OnMapReady can draw its ProductList later; pins
            /// are drawn now only if the map is ready.
            /// </summary>
            public void refreshLocationProduct(LANBEVOMapView mapView)
            {

                lanbevoMapView = mapView;
                if (lanbevoMapReady)
                {
                    this.refreshPin(this.lanbevoMapView.ProductList);
                }
            }

            /// <summary>
            /// Writes the camera target's latitude and longitude back to the view's LaNow and
            /// LoNow; it does nothing until the map exists.
            /// </summary>
            public void refreshMapLocation(LANBEVOMapView mapView)
            {
                if (this.lanbevoMap != null)
                {
                    mapView.LaNow = GetMapPositionLa();
                    mapView.LoNow = GetMapPositionLo();
                }
            }

            /// <summary>
            /// Zooms to level 15, the same level used at start, without moving the centre.
            /// </summary>
            public void resetCamera()
            {
                try
                {
                    Log.Debug("map ResetCamera()");
                    if (lanbevoMap != null)
                    {
                        Log.Debug("map ResetCamera before");
                        lanbevoMap.MoveCamera(CameraUpdateFactory.ZoomTo(15));
                        Log.Debug("map ResetCamera after");
                    }
                }
                catch (Exception e)
                {
                    Log.Debug($"{e}");

                }
            }

            /// <summary>
            /// Callback from GetMapAsync. It stores the map, applies the map type, and hides the
            /// compass, zoom controls, location button, centre marker and scale bar. It then sets
            /// zoom 15 and asks for the device position. Pins are drawn in a separate try, so an
            /// error while configuring the map does not stop them from being drawn.
            /// </summary>
            public void OnMapReady(LANBEVOMap map)
            {
                try
                {

                    this.lanbevoMapReady = true;
                    this.lanbevoMap = map;
                    lanbevoMap.MapType = "its-mo";
                    lanbevoMap.SetMyLocationEnabled(true);
                    lanbevoMap.SetOnLabelClickListener(this);
                    map.UiSettings.CompassEnabled = false;
                    map.UiSettings.ZoomControlsEnabled = false;
                    map.UiSettings.MyLocationButtonEnabled = false;
                    map.UiSettings.CenterMarkerEnable = false;
                    map.UiSettings.ChangeUiType(2);
                    map.UiSettings.ScaleBarEnable = false;
                    lanbevoMap.MoveCamera(CameraUpdateFactory.ZoomTo(15));
                    // Not awaited, because setCurrentLocation is async void. The camera jump to
                    // the device position therefore happens later, and mapLoadFail is cleared
                    // before it finishes.
                    this.setCurrentLocation(true);
                    App.Instance.mapLoadFail = false;
                }
                catch (Exception e)
                {
                    Log.Debug($"{e}");
                }

                try
                {
                    if (lanbevoMapView != null)
                    {
                        this.refreshPin(this.lanbevoMapView.ProductList);
                    }
                }
                catch (Exception e)
                {
                    Log.Debug($"{e}");
                }


            }

            /// <summary>
            /// Reads the device position only when location-when-in-use permission is already
            /// granted, and moves the camera only when isInit is true. Any failure here calls
            /// OnMapLoadFailed without the map-null alert.
            /// </summary>
            public async void setCurrentLocation(bool isInit = false,int waitTime = 5000)
            {
                try
                {
                    var status = await Permissions.CheckStatusAsync<Permissions.LocationWhenInUse>();
                    if (status == PermissionStatus.Granted)
                    {
                        Location location = await Geolocation.Default.GetLocationAsync();
                        location.Accuracy = 10;
                        if (isInit)
                        {
                            // Centres on the device position at zoom 15; the last two arguments
                            // are 0.
                            this.lanbevoMap.MoveCamera(CameraUpdateFactory.NewCameraPosition(new CameraPosition(new LatLng(location.Latitude, location.Longitude), 15, 0, 0)));

                        }
                    }
                }
                catch (Exception e)
                {
                    Log.Debug($"{e}");
                    OnMapLoadFailed();
                }
            }

            /// <summary>
            /// Removes every pin drawn earlier and adds one per product. If an exception occurs,
            /// the loop stops and the pins already added stay.
            /// </summary>
            public void refreshPin(ObservableCollection<LocationProduct> ProductList)
            {

                try
                {
                    foreach (var label in pinLabels)
                    {
                        label.Remove();
                    }
                    pinLabels.Clear();

                    foreach (var p in ProductList)
                    {
                        this.updateMapIcon(p.latitude, p.longitude, p.iconName);
                    }
                }
                catch (Exception e)
                {
                    Log.Debug($"{e}");
                }

            }
            /// <summary>
            /// Looks up a drawable by name in the app package and places it as a clickable label.
            /// GetIdentifier returns 0 for an unknown name. The z-index equals the number of pins
            /// already added, so the third pin gets z-index 2 and draws above the first two.
            /// </summary>
            public void updateMapIcon(double la, double lo, string imageName)
            {
                try
                {
                    int resourceId = context.Resources.GetIdentifier(imageName, "drawable", context.PackageName);
                    Bitmap bitmap = BitmapFactory.DecodeResource(context.Resources, resourceId);

                    LabelOptions labelOptions = new LabelOptions()
                        .InvokePosition(new LatLng(la, lo))
                        .AddIcon(bitmap)
                        .Visible(true)
                        .Clickable(true)
                        .InvokeZIndex(this.pinLabels.Count);

                    Label label = lanbevoMap.AddLabel(labelOptions);

                    pinLabels.Add(label);
                }
                catch (Exception e)
                {
                    Log.Debug($"{e}");
                    OnMapLoadFailed();
                }
            }

            /// <summary>
            /// Both position getters read the camera target and need OnMapReady to have set
            /// lanbevoMap.
            /// </summary>
            public double GetMapPositionLa()
            {
                return lanbevoMap.CameraPosition.Target.Latitude;
            }

            public double GetMapPositionLo()
            {
                return lanbevoMap.CameraPosition.Target.Longitude;
            }

            /// <summary>
            /// Marks the view as failed and hides its map layout. Then, only when
            /// App.Instance.LocationPermissions is true, it shows one of two translated alerts and
            /// stores the same key through Settings.SetCloseErrorCode: RCAPI_032 when isMapNull is
            /// true, otherwise RCAPI_015.
            /// </summary>
            public async void OnMapLoadFailed(bool isMapNull = false)
            {
                try
                {
                    // lanbevoMapView is assigned only in refreshLocationProduct, so a failure
                    // before that leaves the view's flag and layout unchanged.
                    if (lanbevoMapView != null)
                    {
                        lanbevoMapView.SetMapLoadFailFlag();
                        lanbevoMapView.SetMapLayoutVisiablity(false);
                    }
                }
                catch (Exception e)
                {
                    Log.Debug($"{e}");
                }



                if (App.Instance.LocationPermissions)
                {
                    if (isMapNull)
                    {
                        await AlertDialog.DisplayAlert(null, Translator.Instance["RCAPI_032"], null, Translator.Instance["btn_close"]);
                        Settings.SetCloseErrorCode("RCAPI_032");
                    }
                    else
                    {
                        await AlertDialog.DisplayAlert(null, Translator.Instance["RCAPI_015"], null, Translator.Instance["btn_close"]);
                        Settings.SetCloseErrorCode("RCAPI_015");
                    }
                }
            }
            /// <summary>
            /// Label tap callback: only the first label in the tapped list is used, and its
            /// position is passed to the view's Product_Tapped.
            /// </summary>
            public void OnTextClick(IList<Label> p0)
            {
                lanbevoMapView.Product_Tapped(p0[0].Position.Latitude, p0[0].Position.Longitude);
           
            }
        }
    }

}
