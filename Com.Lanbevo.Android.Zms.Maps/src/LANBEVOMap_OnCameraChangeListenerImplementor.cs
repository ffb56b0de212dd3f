/*
 * Java-visible listener object that turns onCameraChange calls into a .NET multicast event raised
 * with a fixed sender.
 */
using Android.Runtime;
using Com.Lanbevo.Android.Zms.Maps.Model;

namespace Com.Lanbevo.Android.Zms.Maps;

public partial class LANBEVOMap {
	[global::Android.Runtime.Register ("mono/com/lanbevo/android/zms/maps/LANBEVOMap_OnCameraChangeListenerImplementor")]
	internal sealed partial class IOnCameraChangeListenerImplementor : global::Java.Lang.Object, IOnCameraChangeListener {

		object sender;

		/// <summary>
		/// StartCreateInstance allocates the Java object and FinishCreateInstance runs its
		/// no-argument constructor. The sender is stored after both steps.
		/// </summary>
		public IOnCameraChangeListenerImplementor (object sender)
			: base (
				global::Android.Runtime.JNIEnv.StartCreateInstance ("mono/com/lanbevo/android/zms/maps/LANBEVOMap_OnCameraChangeListenerImplementor", "()V"),
				global::Android.Runtime.JniHandleOwnership.TransferLocalRef)
		{
			global::Android.Runtime.JNIEnv.FinishCreateInstance (((global::Java.Lang.Object) this).Handle, "()V");
			this.sender = sender;
		}

		public EventHandler<CameraChangeEventArgs>? Handler;

		public void OnCameraChange (Com.Lanbevo.Android.Zms.Maps.Model.CameraPosition? p0)
		{
			// Copying Handler into a local keeps a concurrent unsubscribe from nulling it between
			// the check and the invocation.
			var __h = Handler;
			if (__h != null)
				__h (sender, new CameraChangeEventArgs (p0));
		}
	}
}
