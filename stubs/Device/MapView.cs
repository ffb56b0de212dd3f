// Stand-in for the vendor map SDK (002_ComLanbevoAndroidZmsMaps) and its native view that Handlers/LANBEVOMapViewHandler.cs
// puts under LANBEVOMapView on Android: the SDK is initialised on this device, the camera starts at the current location,
// a label (pin) per product of the view's ProductList, the camera moved to a product, the centre read back. The screen
// lists the centre and the pins; tapping a pin is a label click (LANBEVOMapView.Product_Tapped).
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Maui;
using Microsoft.Maui.StandIn;
using VallaTro.UI.Pages;
using VallaTro.UI.Views;

sealed class MapView : IViewHandler, Host.IScreenLines
{
    readonly LANBEVOMapView view;
    List<LocationProduct> pins = new List<LocationProduct>();
    // カメラの中心（地図の準備完了時は現在地）
    double lat = Host.Location.Latitude, lon = Host.Location.Longitude;

    MapView(LANBEVOMapView view) => this.view = view;

    /// <summary>MapInitializer.Initialize が成功した端末として、LANBEVOMapView に地図を付ける</summary>
    public static void Install()
    {
        VallaTro.App.Instance.mapInitializationFail = false;
        Host.CreateHandler = v => v is LANBEVOMapView map ? new MapView(map) : null;
    }

    public void Invoke(string command, object args = null)
    {
        switch (command)
        {
            case nameof(LANBEVOMapView.RefreshLocationProduct): pins = view.ProductList?.ToList() ?? new List<LocationProduct>(); break;
            case nameof(LANBEVOMapView.switchFocusProductItem): var p = ((MapEventArgs)args).Product; (lat, lon) = (p.latitude, p.longitude); break;
            case nameof(LANBEVOMapView.RefreshLocationData): view.LaNow = lat; view.LoNow = lon; break;
            // ResetCameraEventHandler: ズームだけを戻す（中心は変わらない）
        }
    }

    public IEnumerable<ScreenLine> ScreenLines()
    {
        yield return new ScreenLine($"[map] {lat:0.0000}, {lon:0.0000}", null);
        foreach (var p in pins)
        {
            double la = p.latitude, lo = p.longitude;
            yield return new ScreenLine($"[pin] {p.iconName} {p.Shohin_name} ({la:0.0000}, {lo:0.0000}) [tap]", (Action)(() => view.Product_Tapped(la, lo)));
        }
    }
}
