/*
 * Bridges the map's info window adapter interface in both directions. Managed code holding a Java
 * adapter calls GetInfoWindow, which passes the marker's handle to Java's getInfoWindow and wraps
 * the returned View. Java calling a managed adapter goes through the static n_ entry point
 * instead. That path wraps the marker and returns the managed View as a fresh local JNI handle.
 * Construction, type checking, class-reference caching and disposal follow the same pattern as the
 * other invokers.
 */
using Android.Runtime;

namespace Com.Lanbevo.Android.Zms.Maps;

public partial class LANBEVOMap {
	[global::Android.Runtime.Register ("com/lanbevo/android/zms/maps/LANBEVOMap$InfoWindowAdapter", DoNotGenerateAcw=true)]
	internal class IInfoWindowAdapterInvoker : global::Java.Lang.Object, IInfoWindowAdapter {
		/// <summary>
		/// Static member table for the Java interface type, shared by all instances.
		/// </summary>
		static readonly global::Java.Interop.JniPeerMembers _members = new global::Android.Runtime.XAPeerMembers ("com/lanbevo/android/zms/maps/LANBEVOMap$InfoWindowAdapter", typeof (IInfoWindowAdapterInvoker));

		static IntPtr java_class_ref {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Global reference to the concrete runtime class. It is created in the constructor and
		/// released in Dispose.
		/// </summary>
		IntPtr class_ref;

		public static IInfoWindowAdapter? GetObject (IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<IInfoWindowAdapter> (handle, transfer);
		}

		/// <summary>
		/// Throws before the peer exists if the handle does not implement the Java interface.
		/// </summary>
		static IntPtr Validate (IntPtr handle)
		{
			if (!global::Android.Runtime.JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
							global::Android.Runtime.JNIEnv.GetClassNameFromInstance (handle), "com.lanbevo.android.zms.maps.LANBEVOMap.InfoWindowAdapter"));
			return handle;
		}

		/// <summary>
		/// Guards against freeing the class reference twice, then lets the base release the object
		/// handle.
		/// </summary>
		protected override void Dispose (bool disposing)
		{
			if (this.class_ref != IntPtr.Zero)
				global::Android.Runtime.JNIEnv.DeleteGlobalRef (this.class_ref);
			this.class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		/// <summary>
		/// Validate runs inside the base-constructor argument, so an invalid handle never gets as
		/// far as this body.
		/// </summary>
		public IInfoWindowAdapterInvoker (IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			// Local class reference converted to a global one so it outlives this JNI frame.
			IntPtr local_ref = global::Android.Runtime.JNIEnv.GetObjectClass (((global::Java.Lang.Object) this).Handle);
			this.class_ref = global::Android.Runtime.JNIEnv.NewGlobalRef (local_ref);
			global::Android.Runtime.JNIEnv.DeleteLocalRef (local_ref);
		}

		static Delegate? cb_getInfoWindow_Lcom_lanbevo_android_zms_maps_model_Marker_;
		/// <summary>
		/// Creates the native callback delegate once and caches it statically.
		/// </summary>
		static Delegate GetGetInfoWindow_Lcom_lanbevo_android_zms_maps_model_Marker_Handler ()
		{
			if (cb_getInfoWindow_Lcom_lanbevo_android_zms_maps_model_Marker_ == null)
				cb_getInfoWindow_Lcom_lanbevo_android_zms_maps_model_Marker_ = global::Android.Runtime.JNINativeWrapper.CreateDelegate (new _JniMarshal_PPL_L (n_GetInfoWindow_Lcom_lanbevo_android_zms_maps_model_Marker_));
			return cb_getInfoWindow_Lcom_lanbevo_android_zms_maps_model_Marker_;
		}

		/// <summary>
		/// Both the adapter and the marker are wrapped without taking ownership, since Java still
		/// owns those references.
		/// </summary>
		static IntPtr n_GetInfoWindow_Lcom_lanbevo_android_zms_maps_model_Marker_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			var __this = global::Java.Lang.Object.GetObject<IInfoWindowAdapter> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
			var p0 = global::Java.Lang.Object.GetObject<global::Com.Lanbevo.Android.Zms.Maps.Model.Marker> (native_p0, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
			// ToLocalJniHandle hands Java a new local reference to the returned view.
			return global::Android.Runtime.JNIEnv.ToLocalJniHandle (__this.GetInfoWindow (p0));
		}

		IntPtr id_getInfoWindow_Lcom_lanbevo_android_zms_maps_model_Marker_;
		/// <summary>
		/// Resolves getInfoWindow with its full JNI signature, marker in and View out, once per
		/// instance.
		/// </summary>
		public unsafe global::Android.Views.View? GetInfoWindow (global::Com.Lanbevo.Android.Zms.Maps.Model.Marker? p0)
		{
			if (id_getInfoWindow_Lcom_lanbevo_android_zms_maps_model_Marker_ == IntPtr.Zero)
				id_getInfoWindow_Lcom_lanbevo_android_zms_maps_model_Marker_ = global::Android.Runtime.JNIEnv.GetMethodID (class_ref, "getInfoWindow", "(Lcom/lanbevo/android/zms/maps/model/Marker;)Landroid/view/View;");
			global::Android.Runtime.JValue* __args = stackalloc global::Android.Runtime.JValue [1];
			// A null marker becomes IntPtr.Zero, which Java receives as null.
			__args [0] = new global::Android.Runtime.JValue (p0 == null ? IntPtr.Zero : p0.Handle);
			// The result's local reference is transferred to the managed wrapper, which then owns
			// it.
			return global::Java.Lang.Object.GetObject<global::Android.Views.View> (global::Android.Runtime.JNIEnv.CallObjectMethod (((global::Java.Lang.Object) this).Handle, id_getInfoWindow_Lcom_lanbevo_android_zms_maps_model_Marker_, __args), global::Android.Runtime.JniHandleOwnership.TransferLocalRef);
		}
	}
}
