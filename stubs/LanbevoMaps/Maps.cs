// Stand-in for the vendor map SDK (Com.Lanbevo.Android.Zms.Maps; its generated binding is Com.Lanbevo.Android.Zms.Maps/src,
// which needs the SDK's .aar): the members that Handlers/LANBEVOMapViewHandler.cs calls. Headless: a map keeps its camera
// and its labels and draws nothing; the SDK reaches no server. The screen shows the camera centre ([map]) and a line per
// label ([pin] ICON CAPTION (LAT, LON)); tapping a pin is a label click.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Com.Lanbevo.Android.Zms.Maps.Model;
using Microsoft.Maui.StandIn;
using Bitmap = global::Android.Graphics.Bitmap;
using Bundle = global::Android.OS.Bundle;
using Context = global::Android.Content.Context;

namespace Com.Lanbevo.Android.Zms.Maps
{
    public static class MapInitializer
    {
        internal static bool Initialized;

        /// <summary>0 = initialised. The client ID and secret are the app's own; they are not checked against a server here.</summary>
        public static int Initialize(Context context, string host, string clientId, string secretKey)
        {
            if (context == null || string.IsNullOrEmpty(host) || string.IsNullOrEmpty(clientId) || string.IsNullOrEmpty(secretKey)) return -1;
            Initialized = true;
            return 0;
        }
    }

    public class LANBEVOMapOptions : Java.Lang.Object
    {
        public bool CenterMarkerEnabled { get; private set; } = true;
        public string MapType { get; private set; }

        public LANBEVOMapOptions InvokeCenterMarkerEnabled(bool enabled) { CenterMarkerEnabled = enabled; return this; }
        public LANBEVOMapOptions InvokeMapType(string mapType) { MapType = mapType; return this; }
    }

    public interface IOnMapReadyCallback
    {
        void OnMapReady(LANBEVOMap map);
    }

    public class MapView : global::Android.Views.View, Host.IScreenLines
    {
        private readonly LANBEVOMapOptions options;
        private LANBEVOMap map;

        /// <summary>What the device shows beside a pin (the place at that position).</summary>
        public static Func<LatLng, string> LabelCaption;

        public MapView(Context context, LANBEVOMapOptions options) : base(context) { this.options = options; }

        public void OnCreate(Bundle savedInstanceState) { }

        /// <summary>The map is handed over on the UI thread's next turn, once the SDK is initialised.</summary>
        public void GetMapAsync(IOnMapReadyCallback callback)
        {
            if (!MapInitializer.Initialized) return;
            Post(() => callback.OnMapReady(map ??= new LANBEVOMap { MapType = options?.MapType }));
        }

        public IEnumerable<ScreenLine> ScreenLines()
        {
            if (map == null) yield break;
            string At(LatLng p) => string.Format(CultureInfo.InvariantCulture, "{0:0.0000}, {1:0.0000}", p.Latitude, p.Longitude);
            yield return new ScreenLine($"[map] {At(map.CameraPosition.Target)}", null);
            foreach (var label in map.Labels.ToList())
                yield return new ScreenLine($"[pin] {label.Icon} {LabelCaption?.Invoke(label.Position)} ({At(label.Position)}) [tap]", (Action)(() => map.Click(label)));
        }
    }

    public sealed partial class LANBEVOMap : Java.Lang.Object
    {
        internal readonly List<Label> Labels = new List<Label>();
        private IOnLabelClickListener labelClickListener;

        public CameraPosition CameraPosition { get; private set; } = new CameraPosition(new LatLng(0, 0), 10, 0, 0);
        public string MapType { get; set; }
        public bool MyLocationEnable { get; private set; }
        public UiSettings UiSettings { get; } = new UiSettings();

        public void SetMyLocationEnabled(bool enabled) => MyLocationEnable = enabled;
        public void SetOnLabelClickListener(IOnLabelClickListener listener) => labelClickListener = listener;
        public void MoveCamera(CameraUpdate update) => CameraPosition = update.Apply(CameraPosition);

        public Label AddLabel(LabelOptions options)
        {
            var label = new Label(this, options);
            Labels.Add(label);
            return label;
        }

        internal void Click(Label label)
        {
            if (label.Clickable) labelClickListener?.OnTextClick(new List<Label> { label });
        }

        public interface IOnLabelClickListener
        {
            void OnTextClick(IList<Label> p0);
        }
    }

    public class UiSettings : Java.Lang.Object
    {
        public bool CompassEnabled { get; set; } = true;
        public bool ZoomControlsEnabled { get; set; } = true;
        public bool MyLocationButtonEnabled { get; set; } = true;
        public bool CenterMarkerEnable { get; set; } = true;
        public bool ScaleBarEnable { get; set; } = true;
        public int UiType { get; private set; }

        public void ChangeUiType(int type) => UiType = type;
    }

    public sealed class CameraUpdate : Java.Lang.Object
    {
        internal readonly Func<CameraPosition, CameraPosition> Apply;

        internal CameraUpdate(Func<CameraPosition, CameraPosition> apply) { Apply = apply; }
    }

    public static class CameraUpdateFactory
    {
        public static CameraUpdate ZoomTo(double zoom) => new CameraUpdate(c => new CameraPosition(c.Target, zoom, c.Tilt, c.Bearing));
        public static CameraUpdate NewLatLngZoom(LatLng latLng, double zoom) => new CameraUpdate(c => new CameraPosition(latLng, zoom, c.Tilt, c.Bearing));
        public static CameraUpdate NewCameraPosition(CameraPosition position) => new CameraUpdate(c => position);
    }
}

namespace Com.Lanbevo.Android.Zms.Maps.Model
{
    public sealed class LatLng : Java.Lang.Object
    {
        public LatLng(double latitude, double longitude) { Latitude = latitude; Longitude = longitude; }

        public double Latitude { get; }
        public double Longitude { get; }
    }

    public sealed class CameraPosition : Java.Lang.Object
    {
        public CameraPosition(LatLng target, double zoom, double tilt, double bearing) { Target = target; Zoom = zoom; Tilt = tilt; Bearing = bearing; }

        public LatLng Target { get; }
        public double Zoom { get; }
        public double Tilt { get; }
        public double Bearing { get; }
    }

    public sealed class LabelOptions : Java.Lang.Object
    {
        internal LatLng Position;
        internal Bitmap Icon;
        internal bool IsVisible = true, IsClickable;
        internal int ZIndex;

        public LabelOptions InvokePosition(LatLng position) { Position = position; return this; }
        public LabelOptions AddIcon(Bitmap icon) { Icon = icon; return this; }
        public LabelOptions Visible(bool visible) { IsVisible = visible; return this; }
        public LabelOptions Clickable(bool clickable) { IsClickable = clickable; return this; }
        public LabelOptions InvokeZIndex(int zIndex) { ZIndex = zIndex; return this; }
    }

    public sealed class Label : Java.Lang.Object
    {
        private readonly LANBEVOMap map;

        internal Label(LANBEVOMap map, LabelOptions options)
        {
            this.map = map;
            Position = options.Position;
            Icon = options.Icon;
            Clickable = options.IsClickable;
        }

        public LatLng Position { get; }
        internal Bitmap Icon { get; }
        internal bool Clickable { get; }

        public void Remove() => map.Labels.Remove(this);
    }
}
