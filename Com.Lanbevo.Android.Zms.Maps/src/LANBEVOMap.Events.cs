/*
 * Turns the map's single-listener Java setters into multicast .NET events: MyLocationButtonClick,
 * MyLocationChange, OutOfArea, PolygonClick and PolylineClick. Each add hands EventHelper a weakly
 * held implementor field, a factory and the Java setter, then attaches the handler to the
 * implementor. Each remove detaches the handler and passes a callback that clears the Java
 * listener with null. That callback is paired with the implementor's __IsEmpty check. The
 * implementor created for each event carries this map as the sender of raised events.
 */
using Android.Runtime;

namespace Com.Lanbevo.Android.Zms.Maps {
	public sealed partial class LANBEVOMap : global::Java.Lang.Object {
		/// <summary>
		/// Every subscriber to this event shares the one implementor referenced from
		/// weak_implementor_SetOnMyLocationButtonClickListener.
		/// </summary>
		public event EventHandler<MyLocationButtonClickEventArgs>? MyLocationButtonClick {
			add => Java.Interop.EventHelper.AddEventHandler<IOnMyLocationButtonClickListener, IOnMyLocationButtonClickListenerImplementor>(
						ref weak_implementor_SetOnMyLocationButtonClickListener,
						__CreateIOnMyLocationButtonClickListenerImplementor,
						SetOnMyLocationButtonClickListener,
						(h) => h.Handler += value);
			// After the handler is removed, the __IsEmpty check is paired with a callback that
			// unregisters the Java listener by passing null.
			remove => Java.Interop.EventHelper.RemoveEventHandler<IOnMyLocationButtonClickListener, IOnMyLocationButtonClickListenerImplementor>(
						ref weak_implementor_SetOnMyLocationButtonClickListener,
						IOnMyLocationButtonClickListenerImplementor.__IsEmpty,
						(v) => SetOnMyLocationButtonClickListener (null),
						(h) => h.Handler -= value);
		}

		/// <summary>
		/// Passes this map so subscribers receive it as the event sender.
		/// </summary>
		IOnMyLocationButtonClickListenerImplementor __CreateIOnMyLocationButtonClickListenerImplementor ()
		{
			return new IOnMyLocationButtonClickListenerImplementor (this);
		}

		/// <summary>
		/// Same add/remove wiring as MyLocationButtonClick, through the my-location-change listener
		/// setter.
		/// </summary>
		public event EventHandler<MyLocationChangeEventArgs>? MyLocationChange {
			add => Java.Interop.EventHelper.AddEventHandler<IOnMyLocationChangeListener, IOnMyLocationChangeListenerImplementor>(
						ref weak_implementor_SetOnMyLocationChangeListener,
						__CreateIOnMyLocationChangeListenerImplementor,
						SetOnMyLocationChangeListener,
						(h) => h.Handler += value);
			remove => Java.Interop.EventHelper.RemoveEventHandler<IOnMyLocationChangeListener, IOnMyLocationChangeListenerImplementor>(
						ref weak_implementor_SetOnMyLocationChangeListener,
						IOnMyLocationChangeListenerImplementor.__IsEmpty,
						(v) => SetOnMyLocationChangeListener (null),
						(h) => h.Handler -= value);
		}

		IOnMyLocationChangeListenerImplementor __CreateIOnMyLocationChangeListenerImplementor ()
		{
			return new IOnMyLocationChangeListenerImplementor (this);
		}

		/// <summary>
		/// Same wiring pattern, for the out-of-area listener.
		/// </summary>
		public event EventHandler<OutOfAreaEventArgs>? OutOfArea {
			add => Java.Interop.EventHelper.AddEventHandler<IOnOutOfAreaListener, IOnOutOfAreaListenerImplementor>(
						ref weak_implementor_SetOnOutOfAreaListener,
						__CreateIOnOutOfAreaListenerImplementor,
						SetOnOutOfAreaListener,
						(h) => h.Handler += value);
			remove => Java.Interop.EventHelper.RemoveEventHandler<IOnOutOfAreaListener, IOnOutOfAreaListenerImplementor>(
						ref weak_implementor_SetOnOutOfAreaListener,
						IOnOutOfAreaListenerImplementor.__IsEmpty,
						(v) => SetOnOutOfAreaListener (null),
						(h) => h.Handler -= value);
		}

		IOnOutOfAreaListenerImplementor __CreateIOnOutOfAreaListenerImplementor ()
		{
			return new IOnOutOfAreaListenerImplementor (this);
		}

		/// <summary>
		/// Same wiring pattern, for polygon clicks.
		/// </summary>
		public event EventHandler<PolygonClickEventArgs>? PolygonClick {
			add => Java.Interop.EventHelper.AddEventHandler<IOnPolygonClickListener, IOnPolygonClickListenerImplementor>(
						ref weak_implementor_SetOnPolygonClickListener,
						__CreateIOnPolygonClickListenerImplementor,
						SetOnPolygonClickListener,
						(h) => h.Handler += value);
			remove => Java.Interop.EventHelper.RemoveEventHandler<IOnPolygonClickListener, IOnPolygonClickListenerImplementor>(
						ref weak_implementor_SetOnPolygonClickListener,
						IOnPolygonClickListenerImplementor.__IsEmpty,
						(v) => SetOnPolygonClickListener (null),
						(h) => h.Handler -= value);
		}

		IOnPolygonClickListenerImplementor __CreateIOnPolygonClickListenerImplementor ()
		{
			return new IOnPolygonClickListenerImplementor (this);
		}

		/// <summary>
		/// Same wiring pattern, for polyline clicks.
		/// </summary>
		public event EventHandler<PolylineClickEventArgs>? PolylineClick {
			add => Java.Interop.EventHelper.AddEventHandler<IOnPolylineClickListener, IOnPolylineClickListenerImplementor>(
						ref weak_implementor_SetOnPolylineClickListener,
						__CreateIOnPolylineClickListenerImplementor,
						SetOnPolylineClickListener,
						(h) => h.Handler += value);
			remove => Java.Interop.EventHelper.RemoveEventHandler<IOnPolylineClickListener, IOnPolylineClickListenerImplementor>(
						ref weak_implementor_SetOnPolylineClickListener,
						IOnPolylineClickListenerImplementor.__IsEmpty,
						(v) => SetOnPolylineClickListener (null),
						(h) => h.Handler -= value);
		}

		IOnPolylineClickListenerImplementor __CreateIOnPolylineClickListenerImplementor ()
		{
			return new IOnPolylineClickListenerImplementor (this);
		}

		/// <summary>
		/// Peer member table for the map's own Java class.
		/// </summary>
		static readonly global::Java.Interop.JniPeerMembers _members = new global::Android.Runtime.XAPeerMembers ("com/lanbevo/android/zms/maps/LANBEVOMap", typeof (LANBEVOMap));
	}
}
