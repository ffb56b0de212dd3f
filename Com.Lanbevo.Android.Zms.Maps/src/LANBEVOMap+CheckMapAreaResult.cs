/*
 * Exposes a Java enum nested in the map class as a managed class. The static properties A, B and C
 * read the matching Java static fields a, b and c each time they are accessed. ValueOf and Values
 * forward to the enum's static methods and wrap the returned references as managed peers.
 */
using Android.Runtime;

namespace Com.Lanbevo.Android.Zms.Maps;

public partial class LANBEVOMap {
	[global::Android.Runtime.Register ("com/lanbevo/android/zms/maps/LANBEVOMap$CheckMapAreaResult", DoNotGenerateAcw=true)]
	public sealed class CheckMapAreaResult : global::Java.Lang.Enum {

		/// <summary>
		/// Each access reads static field a again. The id string is the field name, a dot, then the
		/// field's type descriptor. GetObject takes ownership of the returned local reference.
		/// </summary>
		[global::Android.Runtime.Register ("a")]
		public static CheckMapAreaResult? A {
			get {
				const string __id = "a.Lcom/lanbevo/android/zms/maps/LANBEVOMap$CheckMapAreaResult;";
				var __v = _members.StaticFields.GetObjectValue (__id);
				return global::Java.Lang.Object.GetObject<CheckMapAreaResult> (__v.Handle, global::Android.Runtime.JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// Same as A, for static field b.
		/// </summary>
		[global::Android.Runtime.Register ("b")]
		public static CheckMapAreaResult? B {
			get {
				const string __id = "b.Lcom/lanbevo/android/zms/maps/LANBEVOMap$CheckMapAreaResult;";
				var __v = _members.StaticFields.GetObjectValue (__id);
				return global::Java.Lang.Object.GetObject<CheckMapAreaResult> (__v.Handle, global::Android.Runtime.JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// Same as A, for static field c.
		/// </summary>
		[global::Android.Runtime.Register ("c")]
		public static CheckMapAreaResult? C {
			get {
				const string __id = "c.Lcom/lanbevo/android/zms/maps/LANBEVOMap$CheckMapAreaResult;";
				var __v = _members.StaticFields.GetObjectValue (__id);
				return global::Java.Lang.Object.GetObject<CheckMapAreaResult> (__v.Handle, global::Android.Runtime.JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// Peer member table for the enum's Java class. It serves the static field reads and method
		/// calls above.
		/// </summary>
		static readonly global::Java.Interop.JniPeerMembers _members = new global::Android.Runtime.XAPeerMembers ("com/lanbevo/android/zms/maps/LANBEVOMap$CheckMapAreaResult", typeof (CheckMapAreaResult));

		internal static IntPtr class_ref {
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
			// Unlike the interface invokers, this returns the shared static class reference rather
			// than a per-instance one.
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Internal, so managed code gets instances only through the accessors and GetObject, not
		/// by construction.
		/// </summary>
		internal CheckMapAreaResult (IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		/// <summary>
		/// Converts name into a Java string local reference and passes it as the only argument. The
		/// finally block deletes that reference even when the Java call throws.
		/// </summary>
		[global::Android.Runtime.Register ("valueOf", "(Ljava/lang/String;)Lcom/lanbevo/android/zms/maps/LANBEVOMap$CheckMapAreaResult;", "")]
		public static unsafe CheckMapAreaResult? ValueOf (string? name)
		{
			const string __id = "valueOf.(Ljava/lang/String;)Lcom/lanbevo/android/zms/maps/LANBEVOMap$CheckMapAreaResult;";
			IntPtr native_name = global::Android.Runtime.JNIEnv.NewString (name);
			try {
				global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue [1];
				__args [0] = new global::Java.Interop.JniArgumentValue (native_name);
				var __rm = _members.StaticMethods.InvokeObjectMethod (__id, __args);
				return global::Java.Lang.Object.GetObject<CheckMapAreaResult> (__rm.Handle, global::Android.Runtime.JniHandleOwnership.TransferLocalRef);
			} finally {
				global::Android.Runtime.JNIEnv.DeleteLocalRef (native_name);
			}
		}

		/// <summary>
		/// Calls values() with no arguments. GetArray copies the returned Java array into a managed
		/// CheckMapAreaResult array and takes ownership of the local reference.
		/// </summary>
		[global::Android.Runtime.Register ("values", "()[Lcom/lanbevo/android/zms/maps/LANBEVOMap$CheckMapAreaResult;", "")]
		public static unsafe CheckMapAreaResult[]? Values ()
		{
			const string __id = "values.()[Lcom/lanbevo/android/zms/maps/LANBEVOMap$CheckMapAreaResult;";
			var __rm = _members.StaticMethods.InvokeObjectMethod (__id, null);
			return (CheckMapAreaResult[]?) global::Android.Runtime.JNIEnv.GetArray (__rm.Handle, global::Android.Runtime.JniHandleOwnership.TransferLocalRef, typeof (CheckMapAreaResult));
		}
	}
}
