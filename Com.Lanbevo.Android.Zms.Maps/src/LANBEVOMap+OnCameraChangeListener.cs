/*
 * Bridges the camera-change listener interface between Java and managed code, and defines the
 * event argument that carries the new camera position. The invoker lets managed code call
 * onCameraChange on a Java listener by passing the position's handle. Its static n_ method lets
 * Java call a managed listener, wrapping the position without taking ownership.
 * CameraChangeEventArgs is the payload that the event-style implementor raises to subscribers.
 */
using Android.Runtime;
using Com.Lanbevo.Android.Zms.Maps.Model;

namespace Com.Lanbevo.Android.Zms.Maps;

public partial class LANBEVOMap {

    [global::Android.Runtime.Register ("com/lanbevo/android/zms/maps/LANBEVOMap$OnCameraChangeListener", DoNotGenerateAcw=true)]
    internal class IOnCameraChangeListenerInvoker : global::Java.Lang.Object, IOnCameraChangeListener {
        /// <summary>
        /// Member table keyed by the listener interface's JNI name. One copy is shared across all
        /// instances.
        /// </summary>
        static readonly global::Java.Interop.JniPeerMembers _members = new global::Android.Runtime.XAPeerMembers ("com/lanbevo/android/zms/maps/LANBEVOMap$OnCameraChangeListener", typeof (IOnCameraChangeListenerInvoker));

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
            // Returns the per-instance runtime class, so threshold lookups use the object's
            // concrete class.
            get { return class_ref; }
        }

        [global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
        [global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
        protected override global::System.Type ThresholdType {
            get { return _members.ManagedPeerType; }
        }

        /// <summary>
        /// Global class reference owned by this invoker and freed in Dispose.
        /// </summary>
        IntPtr class_ref;

        public static IOnCameraChangeListener? GetObject (IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer)
        {
            return global::Java.Lang.Object.GetObject<IOnCameraChangeListener> (handle, transfer);
        }

        /// <summary>
        /// Rejects handles whose Java object is not an OnCameraChangeListener, naming the actual
        /// class in the error.
        /// </summary>
        static IntPtr Validate (IntPtr handle)
        {
            if (!global::Android.Runtime.JNIEnv.IsInstanceOf (handle, java_class_ref))
                throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
                            global::Android.Runtime.JNIEnv.GetClassNameFromInstance (handle), "com.lanbevo.android.zms.maps.LANBEVOMap.OnCameraChangeListener"));
            return handle;
        }

        /// <summary>
        /// Deletes the global class reference only if one is held, then clears it so disposal can
        /// repeat without a double free.
        /// </summary>
        protected override void Dispose (bool disposing)
        {
            if (this.class_ref != IntPtr.Zero)
                global::Android.Runtime.JNIEnv.DeleteGlobalRef (this.class_ref);
            this.class_ref = IntPtr.Zero;
            base.Dispose (disposing);
        }

        /// <summary>
        /// Validation happens in the base-constructor call, before any class lookup.
        /// </summary>
        public IOnCameraChangeListenerInvoker (IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer) : base (Validate (handle), transfer)
        {
            // Local class reference promoted to global, then the local one is deleted to keep the
            // JNI local table small.
            IntPtr local_ref = global::Android.Runtime.JNIEnv.GetObjectClass (((global::Java.Lang.Object) this).Handle);
            this.class_ref = global::Android.Runtime.JNIEnv.NewGlobalRef (local_ref);
            global::Android.Runtime.JNIEnv.DeleteLocalRef (local_ref);
        }

        static Delegate? cb_onCameraChange_Lcom_lanbevo_android_zms_maps_model_CameraPosition_;
        /// <summary>
        /// Lazily builds and caches the delegate Java uses to reach n_OnCameraChange.
        /// </summary>
        static Delegate GetOnCameraChange_Lcom_lanbevo_android_zms_maps_model_CameraPosition_Handler ()
        {
            if (cb_onCameraChange_Lcom_lanbevo_android_zms_maps_model_CameraPosition_ == null)
                cb_onCameraChange_Lcom_lanbevo_android_zms_maps_model_CameraPosition_ = global::Android.Runtime.JNINativeWrapper.CreateDelegate (new _JniMarshal_PPL_V (n_OnCameraChange_Lcom_lanbevo_android_zms_maps_model_CameraPosition_));
            return cb_onCameraChange_Lcom_lanbevo_android_zms_maps_model_CameraPosition_;
        }

        /// <summary>
        /// Wraps the receiver and the position without taking ownership, then forwards to the
        /// managed implementation.
        /// </summary>
        static void n_OnCameraChange_Lcom_lanbevo_android_zms_maps_model_CameraPosition_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
        {
            var __this = global::Java.Lang.Object.GetObject<IOnCameraChangeListener> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
            var p0 = global::Java.Lang.Object.GetObject<CameraPosition> (native_p0, global::Android.Runtime.JniHandleOwnership.DoNotTransfer);
            __this.OnCameraChange (p0);
        }

        IntPtr id_onCameraChange_Lcom_lanbevo_android_zms_maps_model_CameraPosition_;
        /// <summary>
        /// The method ID for onCameraChange is looked up once against class_ref and reused after
        /// that.
        /// </summary>
        public unsafe void OnCameraChange (CameraPosition? p0)
        {
            if (id_onCameraChange_Lcom_lanbevo_android_zms_maps_model_CameraPosition_ == IntPtr.Zero)
                id_onCameraChange_Lcom_lanbevo_android_zms_maps_model_CameraPosition_ = global::Android.Runtime.JNIEnv.GetMethodID (class_ref, "onCameraChange", "(Lcom/lanbevo/android/zms/maps/model/CameraPosition;)V");
            global::Android.Runtime.JValue* __args = stackalloc global::Android.Runtime.JValue [1];
            // A null position is sent to Java as a null reference.
            __args [0] = new global::Android.Runtime.JValue (p0 == null ? IntPtr.Zero : p0.Handle);
            global::Android.Runtime.JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_onCameraChange_Lcom_lanbevo_android_zms_maps_model_CameraPosition_, __args);
        }
    }

    /// <summary>
    /// Event payload holding the camera position passed to OnCameraChange.
    /// </summary>
    public class CameraChangeEventArgs : EventArgs
    {
        public CameraChangeEventArgs (CameraPosition p0)
        {
            // Stores the position as given, with no copy and no null check. P0 returns this same
            // object.
            this.p0 = p0;
        }

        readonly CameraPosition p0;
        public CameraPosition P0 {
            get { return p0; }
        }
    }
}
