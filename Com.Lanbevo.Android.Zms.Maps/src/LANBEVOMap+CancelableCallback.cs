/*
 * Wraps a Java object that implements the map's cancelable callback interface so managed code can
 * call its onCancel and onFinish. It also exposes static entry points through which Java calls
 * back into a managed implementation. The constructor checks that the handle really implements the
 * interface, then caches a global reference to the object's runtime class. Method IDs are looked
 * up against that class on first use and kept per instance. Dispose releases the class reference.
 */
using Android.Runtime;

namespace Com.Lanbevo.Android.Zms.Maps;

public partial class LANBEVOMap {
	[global::Android.Runtime.Register ("com/lanbevo/android/zms/maps/LANBEVOMap$CancelableCallback", DoNotGenerateAcw=true)]
	internal class ICancelableCallbackInvoker : global::Java.Lang.Object, ICancelableCallback {
		/// <summary>
		/// Binds to the Java interface by its JNI name. It is static, so every invoker instance
		/// shares it.
		/// </summary>
		static readonly global::Java.Interop.JniPeerMembers _members = new global::Android.Runtime.XAPeerMembers ("com/lanbevo/android/zms/maps/LANBEVOMap$CancelableCallback", typeof (ICancelableCallbackInvoker));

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
		/// Owned global reference to this object's concrete Java class. GetMethodID resolves
		/// against it, and Dispose frees it.
		/// </summary>
		IntPtr class_ref;

		public static new global::Com.Lanbevo.Android.Zms.Maps.LANBEVOMap.ICancelableCallback? GetObject (global::System.IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<global::Com.Lanbevo.Android.Zms.Maps.LANBEVOMap.ICancelableCallback> (handle, transfer);
		}

		/// <summary>
		/// Runs before the base constructor, so a handle of the wrong Java type fails with
		/// InvalidCastException naming its real class. No peer is created for it.
		/// </summary>
		static IntPtr Validate (IntPtr handle)
		{
			if (!global::Android.Runtime.JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
							global::Android.Runtime.JNIEnv.GetClassNameFromInstance (handle), "com.lanbevo.android.zms.maps.LANBEVOMap.CancelableCallback"));
			return handle;
		}

		/// <summary>
		/// Zeroing the field after deleting the reference makes a repeated Dispose skip the second
		/// DeleteGlobalRef.
		/// </summary>
		protected override void Dispose (bool disposing)
		{
			if (this.class_ref != IntPtr.Zero)
				global::Android.Runtime.JNIEnv.DeleteGlobalRef (this.class_ref);
			this.class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		public ICancelableCallbackInvoker (IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			// GetObjectClass yields a local reference that dies with the current JNI frame. It is
			// promoted to a global reference for later calls, and the local one is freed right
			// away.
			IntPtr local_ref = global::Android.Runtime.JNIEnv.GetObjectClass (((global::Java.Lang.Object) this).Handle);
			this.class_ref = global::Android.Runtime.JNIEnv.NewGlobalRef (local_ref);
			global::Android.Runtime.JNIEnv.DeleteLocalRef (local_ref);
		}

		static Delegate? cb_onCancel;
		/// <summary>
		/// Builds the marshaling delegate on first request and reuses the cached one after that.
		/// </summary>
		static Delegate GetOnCancelHandler ()
		{
			if (cb_onCancel == null)
				cb_onCancel = global::Android.Runtime.JNINativeWrapper.CreateDelegate (new _JniMarshal_PP_V (n_OnCancel));
			return cb_onCancel;
		}

		/// <summary>
		/// Java calls into here. The managed peer is looked up without taking ownership of
		/// native__this (DoNotTransfer), and the call is forwarded.
		/// </summary>
		static void n_OnCancel (IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<ICancelableCallback> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
			__this.OnCancel ();
		}

		IntPtr id_onCancel;
		/// <summary>
		/// The method ID for onCancel, signature ()V, is fetched once and reused on later calls.
		/// </summary>
		public void OnCancel ()
		{
			if (id_onCancel == IntPtr.Zero)
				id_onCancel = global::Android.Runtime.JNIEnv.GetMethodID (class_ref, "onCancel", "()V");
			global::Android.Runtime.JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_onCancel);
		}

		static Delegate? cb_onFinish;
		static Delegate GetOnFinishHandler ()
		{
			if (cb_onFinish == null)
				cb_onFinish = global::Android.Runtime.JNINativeWrapper.CreateDelegate (new _JniMarshal_PP_V (n_OnFinish));
			return cb_onFinish;
		}

		static void n_OnFinish (IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<ICancelableCallback> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
			__this.OnFinish ();
		}

		IntPtr id_onFinish;
		/// <summary>
		/// Same lazy-ID pattern as OnCancel, but for onFinish.
		/// </summary>
		public void OnFinish ()
		{
			if (id_onFinish == IntPtr.Zero)
				id_onFinish = global::Android.Runtime.JNIEnv.GetMethodID (class_ref, "onFinish", "()V");
			global::Android.Runtime.JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_onFinish);
		}
	}
}
