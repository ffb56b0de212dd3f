using System;
using Android.Runtime;

namespace Com.Lanbevo.Android.Zms.Maps
{
	/// <summary>
	/// <para>The main class that composes together 
	/// the supporting classes that are required by a map. You can query or set the properties of <see cref="LANBEVOMap" />. The map also exposes a number of listeners and callbacks.</para>
	/// <para>You cannot instantiate a <see cref="LANBEVOMap" /> directly. Instead, you can obtain an instance through <see cref="com.lanbevo.android.zms.maps.MapFragment" /> or <see cref="com.lanbevo.android.zms.maps.MapView" />.</para>
	/// </summary>
	[global::Android.Runtime.Register("com/lanbevo/android/zms/maps/LANBEVOMap", DoNotGenerateAcw=true)]
	public sealed partial class LANBEVOMap : global::Java.Lang.Object
	{
		/// <summary>
		/// <para>The maximum zoom level for the map. It's the default maximum zoom level automatically set by the API for all devices.</para>
		/// <para></para>
		/// </summary>
		[global::Android.Runtime.RegisterAttribute ("MAX_ZOOM")]
		public const int MaxZoom = (int) 21;
		/// <summary>
		/// <para>The maximum possible z value of map elements(Such as Overlay). Set the z value greater than this value will have no impact on its layer order.</para>
		/// <para></para>
		/// </summary>
		[global::Android.Runtime.RegisterAttribute ("MAX_Z_VALUE")]
		public const long MaxZValue = (long) 2147483648;
		/// <summary>
		/// <para>The minimum zoom level for the map. It's the default minimum zoom level automatically set by the API for all devices.</para>
		/// <para></para>
		/// </summary>
		[global::Android.Runtime.RegisterAttribute ("MIN_ZOOM")]
		public const int MinZoom = (int) 2;
		/// <summary>
		/// <para>The minimum possible z value of map elements(Such as Overlay). Set the z value less than this value will have no impact on its layer order.</para>
		/// <para></para>
		/// </summary>
		[global::Android.Runtime.RegisterAttribute ("MIN_Z_VALUE")]
		public const int MinZValue = (int) 1024;
		/// <summary>
		/// A WeakReference does not keep its target alive, so holding an implementor in one of
		/// these fields never by itself prevents that implementor from being collected.
		/// </summary>
		global::System.WeakReference? weak_implementor_SetOnCameraChangeListener;
		global::System.WeakReference? weak_implementor_SetOnCircleClickListener;
		global::System.WeakReference? weak_implementor_SetOnGroundOverlayClickListener;
		global::System.WeakReference? weak_implementor_SetOnInfoWindowClickListener;
		global::System.WeakReference? weak_implementor_SetOnInfoWindowLongClickListener;
		global::System.WeakReference? weak_implementor_SetOnLabelClickListener;
		global::System.WeakReference? weak_implementor_SetOnMapClickListener;
		global::System.WeakReference? weak_implementor_SetOnMapLongClickListener;
		global::System.WeakReference? weak_implementor_SetOnMapTouchListener;
		global::System.WeakReference? weak_implementor_SetOnMarkerClickListener;
		global::System.WeakReference? weak_implementor_SetOnMyLocationButtonClickListener;
		global::System.WeakReference? weak_implementor_SetOnMyLocationChangeListener;
		global::System.WeakReference? weak_implementor_SetOnOutOfAreaListener;
		global::System.WeakReference? weak_implementor_SetOnPolygonClickListener;
		global::System.WeakReference? weak_implementor_SetOnPolylineClickListener;

		/// <summary>
		/// This is the Java class handle for this type, resolved through _members. The new modifier
		/// hides the inherited member, so lookups use this class rather than the base class.
		/// </summary>
		internal static new nint class_ref {
			get {
				// The handle belongs to the JniPeerType held by _members, so this getter creates
				// no new JNI reference and the caller must not delete it.
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		/// <summary>
		/// Returning this type's members table makes inherited Java.Lang.Object helpers resolve
		/// methods against the LANBEVOMap Java class instead of java.lang.Object.
		/// </summary>
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// ThresholdClass and ThresholdType tell the runtime which Java class and managed type mark
		/// the boundary of this binding when it decides how to dispatch a call.
		/// </summary>
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override nint ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// <para>Constructor for internal use only.</para>
		/// <para></para>
		/// </summary>
		/// <java-name>com/lanbevo/android/zms/maps/LANBEVOMap</java-name>
		internal LANBEVOMap(nint javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base (javaReference, transfer) {}

		/// <summary>
		/// <para>Sets the accuracy circle color of the location layer. The param must be a constant that starts with 0x. What's more, the alpha component of the color must not be completely transparent(for example, 0x00500000), otherwise an IllegalArgumentException will occur.</para>
		/// <para></para>
		/// </summary>
		/// <java-name>getAccuracyCircleColor</java-name>
		public unsafe int AccuracyCircleColor {
			// RegisterAttribute binds this accessor to the Java method by name and signature. The
			// empty connector means no Java-to-managed override path is generated, which fits a
			// sealed class.
			[global::Android.Runtime.RegisterAttribute ("getAccuracyCircleColor", "()I", "")]
			get {
				return _members.InstanceMethods.InvokeNonvirtualInt32Method ("getAccuracyCircleColor.()I", this, null);
			}
			[global::Android.Runtime.RegisterAttribute ("setAccuracyCircleColor", "(I)V", "")]
			set {
				// The argument buffer lives on the stack only for the duration of this call, so
				// its pointer must not outlive the setter.
				global::Java.Interop.JniArgumentValue* __params = stackalloc global::Java.Interop.JniArgumentValue [1];
				__params [0] = new global::Java.Interop.JniArgumentValue (value);
				// A nonvirtual invocation always runs the implementation in this Java class
				// itself, never an override from a Java subclass.
				_members.InstanceMethods.InvokeNonvirtualVoidMethod ("setAccuracyCircleColor.(I)V", this, __params);
			}
		}

		/// <summary>
		/// <para>Enable or disable the accuracy circle of the location layer. </para>
		/// <para></para>
		/// </summary>
		/// <java-name>getAccuracyCircleEnable</java-name>
		public unsafe bool AccuracyCircleEnable {
			[global::Android.Runtime.RegisterAttribute ("getAccuracyCircleEnable", "()Z", "")]
			get {
				return _members.InstanceMethods.InvokeNonvirtualBooleanMethod ("getAccuracyCircleEnable.()Z", this, null);
			}
			[global::Android.Runtime.RegisterAttribute ("setAccuracyCircleEnable", "(Z)V", "")]
			set {
				global::Java.Interop.JniArgumentValue* __params = stackalloc global::Java.Interop.JniArgumentValue [1];
				__params [0] = new global::Java.Interop.JniArgumentValue (value);
				// The bool is converted to a JNI jboolean, matching the (Z)V signature of
				// setAccuracyCircleEnable.
				_members.InstanceMethods.InvokeNonvirtualVoidMethod ("setAccuracyCircleEnable.(Z)V", this, __params);
			}
		}

		/// <summary>
		/// <para>Returns the current camera position.</para>
		/// <para></para>
		/// </summary>
		/// <java-name>getCameraPosition</java-name>
		public unsafe global::Com.Lanbevo.Android.Zms.Maps.Model.CameraPosition? CameraPosition {
			[global::Android.Runtime.RegisterAttribute ("getCameraPosition", "()Lcom/lanbevo/android/zms/maps/model/CameraPosition;", "")]
			get {
				// With TransferLocalRef, GetObject takes over and releases the local reference
				// returned by the getter. A null Java result yields null.
				return global::Java.Lang.Object.GetObject<global::Com.Lanbevo.Android.Zms.Maps.Model.CameraPosition> (_members.InstanceMethods.InvokeNonvirtualObjectMethod ("getCameraPosition.()Lcom/lanbevo/android/zms/maps/model/CameraPosition;", this, null).Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// <para>Checks whether the map is now in the mode of heading-up. see setHeadingUp(boolean).</para>
		/// <para></para>
		/// </summary>
		/// <java-name>isHeadingUp</java-name>
		public unsafe bool HeadingUp {
			[global::Android.Runtime.RegisterAttribute ("isHeadingUp", "()Z", "")]
			get {
				return _members.InstanceMethods.InvokeNonvirtualBooleanMethod ("isHeadingUp.()Z", this, null);
			}
			[global::Android.Runtime.RegisterAttribute ("setHeadingUp", "(Z)V", "")]
			set {
				global::Java.Interop.JniArgumentValue* __params = stackalloc global::Java.Interop.JniArgumentValue [1];
				__params [0] = new global::Java.Interop.JniArgumentValue (value);
				_members.InstanceMethods.InvokeNonvirtualVoidMethod ("setHeadingUp.(Z)V", this, __params);
			}
		}

		/// <summary>
		/// <para>Gets or sets the current map type. The given map type must be one of the list that obtained by invoking getMapTypeList() method.</para>
		/// <para></para>
		/// </summary>
		/// <java-name>getMapType</java-name>
		public unsafe string MapType {
			[global::Android.Runtime.RegisterAttribute ("getMapType", "()Ljava/lang/String;", "")]
			get {
				// GetString copies the Java string into a managed string and releases the returned
				// local reference. The null-forgiving operator has no effect at run time; whatever
				// GetString returns is passed through unchanged.
				return global::Android.Runtime.JNIEnv.GetString (_members.InstanceMethods.InvokeNonvirtualObjectMethod ("getMapType.()Ljava/lang/String;", this, null).Handle, JniHandleOwnership.TransferLocalRef)!;
			}
			[global::Android.Runtime.RegisterAttribute ("setMapType", "(Ljava/lang/String;)V", "")]
			set {
				// NewString creates a JNI local reference that this setter owns. It is released in
				// the finally block, so it is freed even when the Java setter throws.
				IntPtr native_value = global::Android.Runtime.JNIEnv.NewString (value);
				try {
					global::Java.Interop.JniArgumentValue* __params = stackalloc global::Java.Interop.JniArgumentValue [1];
					// native_value is a raw JNI handle, so it is wrapped here as an
					// object-reference argument rather than as a managed string.
					__params [0] = new global::Java.Interop.JniArgumentValue (native_value);
					_members.InstanceMethods.InvokeNonvirtualVoidMethod ("setMapType.(Ljava/lang/String;)V", this, __params);
				} finally {
					// Local references are a limited per-thread resource. Without this delete,
					// repeated MapType writes from one native frame would keep piling them up
					// until that frame returns.
					global::Android.Runtime.JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}

		/// <summary>
		/// <para>Returns the maximum zoom level of this map.</para>
		/// <para></para>
		/// </summary>
		/// <java-name>getMaxZoomLevel</java-name>
		public unsafe double MaxZoomLevel {
			[global::Android.Runtime.RegisterAttribute ("getMaxZoomLevel", "()D", "")]
			get {
				return _members.InstanceMethods.InvokeNonvirtualDoubleMethod ("getMaxZoomLevel.()D", this, null);
			}
		}

		/// <summary>
		/// <para>Returns the minimum zoom level of this map.</para>
		/// <para></para>
		/// </summary>
		/// <java-name>getMinZoomLevel</java-name>
		public unsafe double MinZoomLevel {
			[global::Android.Runtime.RegisterAttribute ("getMinZoomLevel", "()D", "")]
			get {
				return _members.InstanceMethods.InvokeNonvirtualDoubleMethod ("getMinZoomLevel.()D", this, null);
			}
		}

		/// <summary>
		/// <para>Gets or sets the geographical area that user can move (the map center only). null by default,which means the center can be moved to anywhere in the earth.</para>
		/// <para></para>
		/// </summary>
		/// <java-name>getMovableArea</java-name>
		public unsafe global::Com.Lanbevo.Android.Zms.Maps.Model.LatLngBounds? MovableArea {
			[global::Android.Runtime.RegisterAttribute ("getMovableArea", "()Lcom/lanbevo/android/zms/maps/model/LatLngBounds;", "")]
			get {
				return global::Java.Lang.Object.GetObject<global::Com.Lanbevo.Android.Zms.Maps.Model.LatLngBounds> (_members.InstanceMethods.InvokeNonvirtualObjectMethod ("getMovableArea.()Lcom/lanbevo/android/zms/maps/model/LatLngBounds;", this, null).Handle, JniHandleOwnership.TransferLocalRef);
			}
			[global::Android.Runtime.RegisterAttribute ("setMovableArea", "(Lcom/lanbevo/android/zms/maps/model/LatLngBounds;)V", "")]
			set {
				try {
					global::Java.Interop.JniArgumentValue* __params = stackalloc global::Java.Interop.JniArgumentValue [1];
					// A null value is sent as a Java null. Per this property's documentation, that
					// lifts the limit on where the map centre can be moved.
					__params [0] = new global::Java.Interop.JniArgumentValue ((value == null) ? IntPtr.Zero : ((global::Java.Lang.Object) value).Handle);
					_members.InstanceMethods.InvokeNonvirtualVoidMethod ("setMovableArea.(Lcom/lanbevo/android/zms/maps/model/LatLngBounds;)V", this, __params);
				} finally {
					// KeepAlive keeps the managed peer reachable until the Java call has returned.
					// Otherwise a finalizer could release the handle copied into __params while
					// Java is still using it.
					global::System.GC.KeepAlive (value);
				}
			}
		}

		/// <summary>
		/// <para>Returns whether the my location layer is now visible or not.</para>
		/// <para></para>
		/// </summary>
		/// <java-name>getMyLocationEnable</java-name>
		public unsafe bool MyLocationEnable {
			[global::Android.Runtime.RegisterAttribute ("getMyLocationEnable", "()Z", "")]
			get {
				return _members.InstanceMethods.InvokeNonvirtualBooleanMethod ("getMyLocationEnable.()Z", this, null);
			}
		}

		/// <summary>
		/// <para>Returns the Projection object that can be used to transform Geographical coordinates into screen location.</para>
		/// <para></para>
		/// </summary>
		/// <java-name>getProjection</java-name>
		public unsafe global::Com.Lanbevo.Android.Zms.Maps.Projection? Projection {
			[global::Android.Runtime.RegisterAttribute ("getProjection", "()Lcom/lanbevo/android/zms/maps/Projection;", "")]
			get {
				return global::Java.Lang.Object.GetObject<global::Com.Lanbevo.Android.Zms.Maps.Projection> (_members.InstanceMethods.InvokeNonvirtualObjectMethod ("getProjection.()Lcom/lanbevo/android/zms/maps/Projection;", this, null).Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// <para>Returns the instance of UiSettings that allow for the modification of the user interface controls on the map view. For more detail,see UiSettings.</para>
		/// <para></para>
		/// </summary>
		/// <java-name>getUiSettings</java-name>
		public unsafe global::Com.Lanbevo.Android.Zms.Maps.UiSettings? UiSettings {
			[global::Android.Runtime.RegisterAttribute ("getUiSettings", "()Lcom/lanbevo/android/zms/maps/UiSettings;", "")]
			get {
				return global::Java.Lang.Object.GetObject<global::Com.Lanbevo.Android.Zms.Maps.UiSettings> (_members.InstanceMethods.InvokeNonvirtualObjectMethod ("getUiSettings.()Lcom/lanbevo/android/zms/maps/UiSettings;", this, null).Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// <para>Adds a circle to this map according to the CircleOptions object you created.</para>
		/// <para></para>
		/// </summary>
		/// <returns>
		///   <para>The Circle this operation creates.</para>
		///   <para></para>
		/// </returns>
		/// <java-name>addCircle</java-name>
		[global::Android.Runtime.RegisterAttribute ("addCircle", "(Lcom/lanbevo/android/zms/maps/model/CircleOptions;)Lcom/lanbevo/android/zms/maps/model/Circle;", "")]
		public unsafe global::Com.Lanbevo.Android.Zms.Maps.Model.Circle? AddCircle (global::Com.Lanbevo.Android.Zms.Maps.Model.CircleOptions? options)
		{
			// The try/finally exists only for KeepAlive. No JNI reference is created here that
			// needs freeing, unlike in the MapType setter.
			try {
				global::Java.Interop.JniArgumentValue* __params = stackalloc global::Java.Interop.JniArgumentValue [1];
				__params [0] = new global::Java.Interop.JniArgumentValue ((options == null) ? IntPtr.Zero : ((global::Java.Lang.Object) options).Handle);
				var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod ("addCircle.(Lcom/lanbevo/android/zms/maps/model/CircleOptions;)Lcom/lanbevo/android/zms/maps/model/Circle;", this, __params);
				// TransferLocalRef hands the local reference held in __rm to GetObject, which
				// takes ownership and releases it. __rm must not be used or deleted after this
				// line. A zero handle, meaning Java returned null, comes back as null.
				return global::Java.Lang.Object.GetObject<global::Com.Lanbevo.Android.Zms.Maps.Model.Circle> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				global::System.GC.KeepAlive (options);
			}
		}

		/// <summary>
		/// <para>Adds a ground overlay to this map according to the GroundOverlayOptions object you created.</para>
		/// <para></para>
		/// </summary>
		/// <returns>
		///   <para>The ground overlay that added to this map.</para>
		///   <para></para>
		/// </returns>
		/// <java-name>addGroundOverlay</java-name>
		[global::Android.Runtime.RegisterAttribute ("addGroundOverlay", "(Lcom/lanbevo/android/zms/maps/model/GroundOverlayOptions;)Lcom/lanbevo/android/zms/maps/model/GroundOverlay;", "")]
		public unsafe global::Com.Lanbevo.Android.Zms.Maps.Model.GroundOverlay? AddGroundOverlay (global::Com.Lanbevo.Android.Zms.Maps.Model.GroundOverlayOptions? options)
		{
			try {
				global::Java.Interop.JniArgumentValue* __params = stackalloc global::Java.Interop.JniArgumentValue [1];
				__params [0] = new global::Java.Interop.JniArgumentValue ((options == null) ? IntPtr.Zero : ((global::Java.Lang.Object) options).Handle);
				var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod ("addGroundOverlay.(Lcom/lanbevo/android/zms/maps/model/GroundOverlayOptions;)Lcom/lanbevo/android/zms/maps/model/GroundOverlay;", this, __params);
				return global::Java.Lang.Object.GetObject<global::Com.Lanbevo.Android.Zms.Maps.Model.GroundOverlay> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				global::System.GC.KeepAlive (options);
			}
		}

		/// <summary>
		/// <para>Adds a label to this map according to the LabelOptions object you created.</para>
		/// <para></para>
		/// </summary>
		/// <returns>
		///   <para>The Label object created.</para>
		///   <para></para>
		/// </returns>
		/// <java-name>addLabel</java-name>
		[global::Android.Runtime.RegisterAttribute ("addLabel", "(Lcom/lanbevo/android/zms/maps/model/LabelOptions;)Lcom/lanbevo/android/zms/maps/model/Label;", "")]
		public unsafe global::Com.Lanbevo.Android.Zms.Maps.Model.Label? AddLabel (global::Com.Lanbevo.Android.Zms.Maps.Model.LabelOptions? options)
		{
			try {
				global::Java.Interop.JniArgumentValue* __params = stackalloc global::Java.Interop.JniArgumentValue [1];
				__params [0] = new global::Java.Interop.JniArgumentValue ((options == null) ? IntPtr.Zero : ((global::Java.Lang.Object) options).Handle);
				var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod ("addLabel.(Lcom/lanbevo/android/zms/maps/model/LabelOptions;)Lcom/lanbevo/android/zms/maps/model/Label;", this, __params);
				return global::Java.Lang.Object.GetObject<global::Com.Lanbevo.Android.Zms.Maps.Model.Label> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				global::System.GC.KeepAlive (options);
			}
		}

		/// <summary>
		/// <para>Adds a marker to this map according to the MarkerOptions object you created.</para>
		/// <para></para>
		/// </summary>
		/// <returns>
		///   <para>The Marker object created.</para>
		///   <para></para>
		/// </returns>
		/// <java-name>addMarker</java-name>
		[global::Android.Runtime.RegisterAttribute ("addMarker", "(Lcom/lanbevo/android/zms/maps/model/MarkerOptions;)Lcom/lanbevo/android/zms/maps/model/Marker;", "")]
		public unsafe global::Com.Lanbevo.Android.Zms.Maps.Model.Marker? AddMarker (global::Com.Lanbevo.Android.Zms.Maps.Model.MarkerOptions? options)
		{
			try {
				global::Java.Interop.JniArgumentValue* __params = stackalloc global::Java.Interop.JniArgumentValue [1];
				__params [0] = new global::Java.Interop.JniArgumentValue ((options == null) ? IntPtr.Zero : ((global::Java.Lang.Object) options).Handle);
				var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod ("addMarker.(Lcom/lanbevo/android/zms/maps/model/MarkerOptions;)Lcom/lanbevo/android/zms/maps/model/Marker;", this, __params);
				return global::Java.Lang.Object.GetObject<global::Com.Lanbevo.Android.Zms.Maps.Model.Marker> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				global::System.GC.KeepAlive (options);
			}
		}

		/// <summary>
		/// <para>Adds a polygon to this map according to the PolygonOptions object you created.</para>
		/// <para></para>
		/// </summary>
		/// <returns>
		///   <para>The Polygon this operation creates.</para>
		///   <para></para>
		/// </returns>
		/// <java-name>addPolygon</java-name>
		[global::Android.Runtime.RegisterAttribute ("addPolygon", "(Lcom/lanbevo/android/zms/maps/model/PolygonOptions;)Lcom/lanbevo/android/zms/maps/model/Polygon;", "")]
		public unsafe global::Com.Lanbevo.Android.Zms.Maps.Model.Polygon? AddPolygon (global::Com.Lanbevo.Android.Zms.Maps.Model.PolygonOptions? options)
		{
			try {
				global::Java.Interop.JniArgumentValue* __params = stackalloc global::Java.Interop.JniArgumentValue [1];
				__params [0] = new global::Java.Interop.JniArgumentValue ((options == null) ? IntPtr.Zero : ((global::Java.Lang.Object) options).Handle);
				var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod ("addPolygon.(Lcom/lanbevo/android/zms/maps/model/PolygonOptions;)Lcom/lanbevo/android/zms/maps/model/Polygon;", this, __params);
				return global::Java.Lang.Object.GetObject<global::Com.Lanbevo.Android.Zms.Maps.Model.Polygon> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				global::System.GC.KeepAlive (options);
			}
		}

		/// <summary>
		/// <para>Adds a polyline to this map according to the PolylineOptions object you created.</para>
		/// <para></para>
		/// </summary>
		/// <returns>
		///   <para>The Polyline this operation creates.</para>
		///   <para></para>
		/// </returns>
		/// <java-name>addPolyline</java-name>
		[global::Android.Runtime.RegisterAttribute ("addPolyline", "(Lcom/lanbevo/android/zms/maps/model/PolylineOptions;)Lcom/lanbevo/android/zms/maps/model/Polyline;", "")]
		public unsafe global::Com.Lanbevo.Android.Zms.Maps.Model.Polyline? AddPolyline (global::Com.Lanbevo.Android.Zms.Maps.Model.PolylineOptions? options)
		{
			try {
				global::Java.Interop.JniArgumentValue* __params = stackalloc global::Java.Interop.JniArgumentValue [1];
				__params [0] = new global::Java.Interop.JniArgumentValue ((options == null) ? IntPtr.Zero : ((global::Java.Lang.Object) options).Handle);
				var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod ("addPolyline.(Lcom/lanbevo/android/zms/maps/model/PolylineOptions;)Lcom/lanbevo/android/zms/maps/model/Polyline;", this, __params);
				return global::Java.Lang.Object.GetObject<global::Com.Lanbevo.Android.Zms.Maps.Model.Polyline> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				global::System.GC.KeepAlive (options);
			}
		}

		/// <summary>
		/// <para>Moves the map according to the update with an animation.The default duration of animation is 250 milliseconds.</para>
		/// <para></para>
		/// </summary>
		/// <java-name>animateCamera</java-name>
		[global::Android.Runtime.RegisterAttribute ("animateCamera", "(Lcom/lanbevo/android/zms/maps/CameraUpdate;)V", "")]
		public unsafe void AnimateCamera (global::Com.Lanbevo.Android.Zms.Maps.CameraUpdate? update)
		{
			try {
				global::Java.Interop.JniArgumentValue* __params = stackalloc global::Java.Interop.JniArgumentValue [1];
				__params [0] = new global::Java.Interop.JniArgumentValue ((update == null) ? IntPtr.Zero : ((global::Java.Lang.Object) update).Handle);
				_members.InstanceMethods.InvokeNonvirtualVoidMethod ("animateCamera.(Lcom/lanbevo/android/zms/maps/CameraUpdate;)V", this, __params);
			} finally {
				global::System.GC.KeepAlive (update);
			}
		}

		/// <summary>
		/// <para>Moves the map according to the update with an animation.</para>
		/// <para></para>
		/// </summary>
		/// <java-name>animateCamera</java-name>
		[global::Android.Runtime.RegisterAttribute ("animateCamera", "(Lcom/lanbevo/android/zms/maps/CameraUpdate;Lcom/lanbevo/android/zms/maps/LANBEVOMap$CancelableCallback;)V", "")]
		public unsafe void AnimateCamera (global::Com.Lanbevo.Android.Zms.Maps.CameraUpdate? update, global::Com.Lanbevo.Android.Zms.Maps.LANBEVOMap.ICancelableCallback? callback)
		{
			try {
				// The slot order, update first and callback second, follows the JNI signature.
				// Swapping the two would hand Java objects of the wrong type.
				global::Java.Interop.JniArgumentValue* __params = stackalloc global::Java.Interop.JniArgumentValue [2];
				__params [0] = new global::Java.Interop.JniArgumentValue ((update == null) ? IntPtr.Zero : ((global::Java.Lang.Object) update).Handle);
				// The cast to Java.Lang.Object throws InvalidCastException for a callback that
				// implements ICancelableCallback without deriving from Java.Lang.Object, because
				// only such an object has a JNI handle that can be passed.
				__params [1] = new global::Java.Interop.JniArgumentValue ((callback == null) ? IntPtr.Zero : ((global::Java.Lang.Object) callback).Handle);
				_members.InstanceMethods.InvokeNonvirtualVoidMethod ("animateCamera.(Lcom/lanbevo/android/zms/maps/CameraUpdate;Lcom/lanbevo/android/zms/maps/LANBEVOMap$CancelableCallback;)V", this, __params);
			} finally {
				global::System.GC.KeepAlive (update);
				// Each argument is kept alive separately because each handle was copied into
				// __params, and either peer could otherwise be collected during the call.
				global::System.GC.KeepAlive (callback);
			}
		}

		/// <summary>
		/// <para>Moves the map according to the update with an animation.</para>
		/// <para></para>
		/// </summary>
		/// <java-name>animateCamera</java-name>
		[global::Android.Runtime.RegisterAttribute ("animateCamera", "(Lcom/lanbevo/android/zms/maps/CameraUpdate;ILcom/lanbevo/android/zms/maps/LANBEVOMap$CancelableCallback;)V", "")]
		public unsafe void AnimateCamera (global::Com.Lanbevo.Android.Zms.Maps.CameraUpdate? update, int durationMs, global::Com.Lanbevo.Android.Zms.Maps.LANBEVOMap.ICancelableCallback? callback)
		{
			try {
				// The slots must follow the order of the JNI signature exactly: update, then the
				// int duration, then callback. Arguments are matched by position only, so
				// reordering them would pass values of the wrong Java type.
				global::Java.Interop.JniArgumentValue* __params = stackalloc global::Java.Interop.JniArgumentValue [3];
				__params [0] = new global::Java.Interop.JniArgumentValue ((update == null) ? IntPtr.Zero : ((global::Java.Lang.Object) update).Handle);
				// The duration reaches Java as a plain int; no range check is made here, so zero
				// or negative values are passed on unchanged.
				__params [1] = new global::Java.Interop.JniArgumentValue (durationMs);
				__params [2] = new global::Java.Interop.JniArgumentValue ((callback == null) ? IntPtr.Zero : ((global::Java.Lang.Object) callback).Handle);
				_members.InstanceMethods.InvokeNonvirtualVoidMethod ("animateCamera.(Lcom/lanbevo/android/zms/maps/CameraUpdate;ILcom/lanbevo/android/zms/maps/LANBEVOMap$CancelableCallback;)V", this, __params);
			} finally {
				global::System.GC.KeepAlive (update);
				global::System.GC.KeepAlive (callback);
			}
		}

		/// <summary>
		/// <para>Checks the position and zoom level are in the map area ,and return the result.</para>
		/// <para></para>
		/// </summary>
		/// <returns>
		///   <para>A CheckMapAreaResult object.See CheckMapAreaResult for detail.</para>
		///   <para></para>
		/// </returns>
		/// <java-name>checkMapArea</java-name>
		[global::Android.Runtime.RegisterAttribute ("checkMapArea", "(Lcom/lanbevo/android/zms/maps/model/LatLng;D)Lcom/lanbevo/android/zms/maps/LANBEVOMap$CheckMapAreaResult;", "")]
		public unsafe global::Com.Lanbevo.Android.Zms.Maps.LANBEVOMap.CheckMapAreaResult? CheckMapArea (global::Com.Lanbevo.Android.Zms.Maps.Model.LatLng? latlng, double zoom)
		{
			try {
				global::Java.Interop.JniArgumentValue* __params = stackalloc global::Java.Interop.JniArgumentValue [2];
				__params [0] = new global::Java.Interop.JniArgumentValue ((latlng == null) ? IntPtr.Zero : ((global::Java.Lang.Object) latlng).Handle);
				// The zoom is not clamped to MinZoom or MaxZoom here; it reaches Java exactly as
				// given, together with the position to check.
				__params [1] = new global::Java.Interop.JniArgumentValue (zoom);
				var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod ("checkMapArea.(Lcom/lanbevo/android/zms/maps/model/LatLng;D)Lcom/lanbevo/android/zms/maps/LANBEVOMap$CheckMapAreaResult;", this, __params);
				return global::Java.Lang.Object.GetObject<global::Com.Lanbevo.Android.Zms.Maps.LANBEVOMap.CheckMapAreaResult> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				global::System.GC.KeepAlive (latlng);
			}
		}

		/// <summary>
		/// <para>Removes all markers, overlays, and polylines from the map.</para>
		/// <para></para>
		/// </summary>
		/// <java-name>clear</java-name>
		[global::Android.Runtime.RegisterAttribute ("clear", "()V", "")]
		public unsafe void Clear ()
		{
			_members.InstanceMethods.InvokeNonvirtualVoidMethod ("clear.()V", this, null);
		}

		/// <summary>
		/// <para>Returns an array of the map type identifiers currently supported.</para>
		/// <para></para>
		/// </summary>
		/// <java-name>getMapTypeList</java-name>
		[global::Android.Runtime.RegisterAttribute ("getMapTypeList", "()[Ljava/lang/String;", "")]
		public unsafe string[]? GetMapTypeList ()
		{
			// GetArray copies the elements of the returned Java String[] into a new managed
			// string[] and releases the array's local reference. Changing the returned array does
			// not change the map's list.
			return (string[]?) global::Android.Runtime.JNIEnv.GetArray (_members.InstanceMethods.InvokeNonvirtualObjectMethod ("getMapTypeList.()[Ljava/lang/String;", this, null).Handle, JniHandleOwnership.TransferLocalRef, typeof (string));
		}

		/// <summary>
		/// <para>Gets the begin value of the specified zoom level.See ZoomLevelBeginValue for detail.</para>
		/// <para></para>
		/// </summary>
		/// <returns>
		///   <para>A begin value of zoom level .</para>
		///   <para></para>
		/// </returns>
		/// <java-name>getZoomLevelBeginValue</java-name>
		[global::Android.Runtime.RegisterAttribute ("getZoomLevelBeginValue", "(I)I", "")]
		public unsafe int GetZoomLevelBeginValue (int level)
		{
			global::Java.Interop.JniArgumentValue* __params = stackalloc global::Java.Interop.JniArgumentValue [1];
			__params [0] = new global::Java.Interop.JniArgumentValue (level);
			// The level is forwarded unchecked, and the Java result is returned unchanged.
			return _members.InstanceMethods.InvokeNonvirtualInt32Method ("getZoomLevelBeginValue.(I)I", this, __params);
		}

		/// <summary>
		/// <para>Moves the map according to the update with no animation.</para>
		/// <para></para>
		/// </summary>
		/// <java-name>moveCamera</java-name>
		[global::Android.Runtime.RegisterAttribute ("moveCamera", "(Lcom/lanbevo/android/zms/maps/CameraUpdate;)V", "")]
		public unsafe void MoveCamera (global::Com.Lanbevo.Android.Zms.Maps.CameraUpdate? update)
		{
			try {
				global::Java.Interop.JniArgumentValue* __params = stackalloc global::Java.Interop.JniArgumentValue [1];
				__params [0] = new global::Java.Interop.JniArgumentValue ((update == null) ? IntPtr.Zero : ((global::Java.Lang.Object) update).Handle);
				_members.InstanceMethods.InvokeNonvirtualVoidMethod ("moveCamera.(Lcom/lanbevo/android/zms/maps/CameraUpdate;)V", this, __params);
			} finally {
				global::System.GC.KeepAlive (update);
			}
		}

		/// <summary>
		/// <para>Sets or clears the view adapter that will be used to handle rendering for info windows of markers.See InfoWindowAdapter for details.</para>
		/// <para></para>
		/// </summary>
		/// <java-name>setInfoWindowAdapter</java-name>
		[global::Android.Runtime.RegisterAttribute ("setInfoWindowAdapter", "(Lcom/lanbevo/android/zms/maps/LANBEVOMap$InfoWindowAdapter;)V", "")]
		public unsafe void SetInfoWindowAdapter (global::Com.Lanbevo.Android.Zms.Maps.LANBEVOMap.IInfoWindowAdapter? adapter)
		{
			try {
				global::Java.Interop.JniArgumentValue* __params = stackalloc global::Java.Interop.JniArgumentValue [1];
				__params [0] = new global::Java.Interop.JniArgumentValue ((adapter == null) ? IntPtr.Zero : ((global::Java.Lang.Object) adapter).Handle);
				_members.InstanceMethods.InvokeNonvirtualVoidMethod ("setInfoWindowAdapter.(Lcom/lanbevo/android/zms/maps/LANBEVOMap$InfoWindowAdapter;)V", this, __params);
			} finally {
				global::System.GC.KeepAlive (adapter);
			}
		}

		/// <summary>
		/// <para>Sets a source of location for the my location layer.See LocationSource interface for details.</para>
		/// <para></para>
		/// </summary>
		/// <java-name>setLocationSource</java-name>
		[global::Android.Runtime.RegisterAttribute ("setLocationSource", "(Lcom/lanbevo/android/zms/maps/LocationSource;)V", "")]
		public unsafe void SetLocationSource (global::Com.Lanbevo.Android.Zms.Maps.ILocationSource? source)
		{
			try {
				global::Java.Interop.JniArgumentValue* __params = stackalloc global::Java.Interop.JniArgumentValue [1];
				__params [0] = new global::Java.Interop.JniArgumentValue ((source == null) ? IntPtr.Zero : ((global::Java.Lang.Object) source).Handle);
				_members.InstanceMethods.InvokeNonvirtualVoidMethod ("setLocationSource.(Lcom/lanbevo/android/zms/maps/LocationSource;)V", this, __params);
			} finally {
				global::System.GC.KeepAlive (source);
			}
		}

		/// <summary>
		/// <para>Sets the maximum zoom level of this map.</para>
		/// <para></para>
		/// </summary>
		/// <java-name>setMaxZoomLevel</java-name>
		[global::Android.Runtime.RegisterAttribute ("setMaxZoomLevel", "(D)Z", "")]
		public unsafe bool SetMaxZoomLevel (double zoomLevel)
		{
			global::Java.Interop.JniArgumentValue* __params = stackalloc global::Java.Interop.JniArgumentValue [1];
			__params [0] = new global::Java.Interop.JniArgumentValue (zoomLevel);
			// The boolean result of the Java method is returned unchanged. A false return raises
			// no exception in this wrapper.
			return _members.InstanceMethods.InvokeNonvirtualBooleanMethod ("setMaxZoomLevel.(D)Z", this, __params);
		}

		/// <summary>
		/// <para>Sets the minimum zoom level of this map.</para>
		/// <para></para>
		/// </summary>
		/// <java-name>setMinZoomLevel</java-name>
		[global::Android.Runtime.RegisterAttribute ("setMinZoomLevel", "(D)Z", "")]
		public unsafe bool SetMinZoomLevel (double zoomLevel)
		{
			global::Java.Interop.JniArgumentValue* __params = stackalloc global::Java.Interop.JniArgumentValue [1];
			__params [0] = new global::Java.Interop.JniArgumentValue (zoomLevel);
			// As with SetMaxZoomLevel, the Java boolean result passes straight through, and the
			// value is not checked against MinZoom here.
			return _members.InstanceMethods.InvokeNonvirtualBooleanMethod ("setMinZoomLevel.(D)Z", this, __params);
		}

		/// <summary>
		/// <para>Enables and disables the my location layer.</para>
		/// <para></para>
		/// </summary>
		/// <java-name>setMyLocationEnabled</java-name>
		[global::Android.Runtime.RegisterAttribute ("setMyLocationEnabled", "(Z)V", "")]
		public unsafe void SetMyLocationEnabled (bool enabled)
		{
			global::Java.Interop.JniArgumentValue* __params = stackalloc global::Java.Interop.JniArgumentValue [1];
			__params [0] = new global::Java.Interop.JniArgumentValue (enabled);
			_members.InstanceMethods.InvokeNonvirtualVoidMethod ("setMyLocationEnabled.(Z)V", this, __params);
		}

		/// <summary>
		/// <para>Sets the specified bitmap to the my location layer. Note that the image must not be larger than 500 px, or an exception will be thrown.</para>
		/// <para></para>
		/// </summary>
		/// <java-name>setMyLocationIcon</java-name>
		[global::Android.Runtime.RegisterAttribute ("setMyLocationIcon", "(Landroid/graphics/Bitmap;)V", "")]
		public unsafe void SetMyLocationIcon (global::Android.Graphics.Bitmap? image)
		{
			try {
				global::Java.Interop.JniArgumentValue* __params = stackalloc global::Java.Interop.JniArgumentValue [1];
				__params [0] = new global::Java.Interop.JniArgumentValue ((image == null) ? IntPtr.Zero : ((global::Java.Lang.Object) image).Handle);
				// This wrapper does not check the 500 px size limit from the documentation; an
				// oversized bitmap reaches Java, and any exception comes from the Java side.
				_members.InstanceMethods.InvokeNonvirtualVoidMethod ("setMyLocationIcon.(Landroid/graphics/Bitmap;)V", this, __params);
			} finally {
				global::System.GC.KeepAlive (image);
			}
		}

		/// <summary>
		/// <para>Sets the callback for the stop of a map camera animation or map move events.It will be invoked with null parameter when the map position is changed.See OnCameraChangeListener for details.</para>
		/// <para></para>
		/// </summary>
		/// <java-name>setOnCameraChangeListener</java-name>
		[global::Android.Runtime.RegisterAttribute ("setOnCameraChangeListener", "(Lcom/lanbevo/android/zms/maps/LANBEVOMap$OnCameraChangeListener;)V", "")]
		public unsafe void SetOnCameraChangeListener (global::Com.Lanbevo.Android.Zms.Maps.LANBEVOMap.IOnCameraChangeListener? listener)
		{
			try {
				global::Java.Interop.JniArgumentValue* __params = stackalloc global::Java.Interop.JniArgumentValue [1];
				// A null listener reaches Java as a null argument rather than being rejected here.
				__params [0] = new global::Java.Interop.JniArgumentValue ((listener == null) ? IntPtr.Zero : ((global::Java.Lang.Object) listener).Handle);
				_members.InstanceMethods.InvokeNonvirtualVoidMethod ("setOnCameraChangeListener.(Lcom/lanbevo/android/zms/maps/LANBEVOMap$OnCameraChangeListener;)V", this, __params);
			} finally {
				global::System.GC.KeepAlive (listener);
			}
		}

		/// <summary>
		/// <para>Sets a callback that will be invoked when a circle on the map is clicked.</para>
		/// <para></para>
		/// </summary>
		/// <java-name>setOnCircleClickListener</java-name>
		[global::Android.Runtime.RegisterAttribute ("setOnCircleClickListener", "(Lcom/lanbevo/android/zms/maps/LANBEVOMap$OnCircleClickListener;)V", "")]
		public unsafe void SetOnCircleClickListener (global::Com.Lanbevo.Android.Zms.Maps.LANBEVOMap.IOnCircleClickListener? listener)
		{
			try {
				global::Java.Interop.JniArgumentValue* __params = stackalloc global::Java.Interop.JniArgumentValue [1];
				__params [0] = new global::Java.Interop.JniArgumentValue ((listener == null) ? IntPtr.Zero : ((global::Java.Lang.Object) listener).Handle);
				_members.InstanceMethods.InvokeNonvirtualVoidMethod ("setOnCircleClickListener.(Lcom/lanbevo/android/zms/maps/LANBEVOMap$OnCircleClickListener;)V", this, __params);
			} finally {
				global::System.GC.KeepAlive (listener);
			}
		}

		/// <summary>
		/// <para>Sets a callback that will be invoked when an error occurred in LANBEVOMap and cannot be shown.</para>
		/// <para></para>
		/// </summary>
		/// <java-name>setOnErrorOccurredCallback</java-name>
		[global::Android.Runtime.RegisterAttribute ("setOnErrorOccurredCallback", "(Lcom/lanbevo/android/zms/maps/OnErrorOccurredCallback;)V", "")]
		public unsafe void SetOnErrorOccurredCallback (global::Com.Lanbevo.Android.Zms.Maps.IOnErrorOccurredCallback? callback)
		{
			try {
				global::Java.Interop.JniArgumentValue* __params = stackalloc global::Java.Interop.JniArgumentValue [1];
				__params [0] = new global::Java.Interop.JniArgumentValue ((callback == null) ? IntPtr.Zero : ((global::Java.Lang.Object) callback).Handle);
				// KeepAlive matters here because Java may store this callback. The managed peer
				// must stay reachable at least until the handle has been handed over.
				_members.InstanceMethods.InvokeNonvirtualVoidMethod ("setOnErrorOccurredCallback.(Lcom/lanbevo/android/zms/maps/OnErrorOccurredCallback;)V", this, __params);
			} finally {
				global::System.GC.KeepAlive (callback);
			}
		}

		/// <summary>
		/// <para>Sets a callback that will be invoked when a ground overlay on the map is clicked.</para>
		/// <para></para>
		/// </summary>
		/// <java-name>setOnGroundOverlayClickListener</java-name>
		[global::Android.Runtime.RegisterAttribute ("setOnGroundOverlayClickListener", "(Lcom/lanbevo/android/zms/maps/LANBEVOMap$OnGroundOverlayClickListener;)V", "")]
		public unsafe void SetOnGroundOverlayClickListener (global::Com.Lanbevo.Android.Zms.Maps.LANBEVOMap.IOnGroundOverlayClickListener? listener)
		{
			try {
				global::Java.Interop.JniArgumentValue* __params = stackalloc global::Java.Interop.JniArgumentValue [1];
				__params [0] = new global::Java.Interop.JniArgumentValue ((listener == null) ? IntPtr.Zero : ((global::Java.Lang.Object) listener).Handle);
				_members.InstanceMethods.InvokeNonvirtualVoidMethod ("setOnGroundOverlayClickListener.(Lcom/lanbevo/android/zms/maps/LANBEVOMap$OnGroundOverlayClickListener;)V", this, __params);
			} finally {
				global::System.GC.KeepAlive (listener);
			}
		}

		/// <summary>
		/// <para>Sets a callback that will be invoked when an info window on the map is clicked.</para>
		/// <para></para>
		/// </summary>
		/// <java-name>setOnInfoWindowClickListener</java-name>
		[global::Android.Runtime.RegisterAttribute ("setOnInfoWindowClickListener", "(Lcom/lanbevo/android/zms/maps/LANBEVOMap$OnInfoWindowClickListener;)V", "")]
		public unsafe void SetOnInfoWindowClickListener (global::Com.Lanbevo.Android.Zms.Maps.LANBEVOMap.IOnInfoWindowClickListener? listener)
		{
			try {
				global::Java.Interop.JniArgumentValue* __params = stackalloc global::Java.Interop.JniArgumentValue [1];
				__params [0] = new global::Java.Interop.JniArgumentValue ((listener == null) ? IntPtr.Zero : ((global::Java.Lang.Object) listener).Handle);
				_members.InstanceMethods.InvokeNonvirtualVoidMethod ("setOnInfoWindowClickListener.(Lcom/lanbevo/android/zms/maps/LANBEVOMap$OnInfoWindowClickListener;)V", this, __params);
			} finally {
				global::System.GC.KeepAlive (listener);
			}
		}
	}
}
