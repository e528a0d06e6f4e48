/*
 * Exposes a Java USB scanner-info object to .NET through JNI. Each property getter and
 * EqualsObject calls the matching Java method on the wrapped Java instance, looked up by its
 * "name.signature" string, and converts the result to a managed value. All calls share the static
 * _members table, which resolves the Java class and its methods. The public constructor creates a
 * new Java object only when no handle is set yet, while the internal constructor wraps a Java
 * reference that already exists.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Zebra.Barcode.Sdk;

[global::Android.Runtime.Register ("com/zebra/barcode/sdk/UsbScannerInfo", DoNotGenerateAcw=true)]
public sealed class UsbScannerInfo : global::Java.Lang.Object, global::Com.Zebra.Barcode.Sdk.IBarcodeScannerInfo {
	/// <summary>
	/// Returns the JNI handle of the Java class that _members resolved.
	/// </summary>
	internal new static IntPtr class_ref {
		get {
			return _members.JniPeerType.PeerReference.Handle;
		}
	}

	[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
	[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
	public override global::Java.Interop.JniPeerMembers JniPeerMembers {
		get { return _members; }
	}

	[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
	[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
	protected override IntPtr ThresholdClass {
		get { return _members.JniPeerType.PeerReference.Handle; }
	}

	[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
	[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
	protected override global::System.Type ThresholdType {
		get { return _members.ManagedPeerType; }
	}

	internal UsbScannerInfo (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

	[global::Android.Runtime.Register (".ctor", "()V", "")]
	public unsafe UsbScannerInfo ()
		: base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
	{
		// When a Java handle is already attached, creating another Java object here would replace
		// it, so the constructor returns early.
		if (Handle != IntPtr.Zero)
			return;

		try {
			// The Java object is built in three steps with the no-argument signature "()V":
			// allocate it, take ownership of the returned local reference through SetHandle, then
			// run the Java constructor in FinishCreateInstance.
			var __r = _members.InstanceMethods.StartCreateInstance ("()V", GetType (), null);
			SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
			_members.InstanceMethods.FinishCreateInstance ("()V", this, null);
		} finally {
		}
	}

	/// <summary>
	/// The class name must match the one in the Register attribute on the class, because every
	/// lookup below goes through this table.
	/// </summary>
	static readonly JniPeerMembers _members = new XAPeerMembers ("com/zebra/barcode/sdk/UsbScannerInfo", typeof (UsbScannerInfo));

	public unsafe global::Com.Zebra.Barcode.Sdk.BarcodeScannerType BarcodeScannerType {
		[global::Android.Runtime.Register ("getBarcodeScannerType", "()Lcom/zebra/barcode/sdk/BarcodeScannerType;", "")]
		get {
			try {
				var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod ("getBarcodeScannerType.()Lcom/zebra/barcode/sdk/BarcodeScannerType;", this, null);
				// Wraps the returned local reference as a managed object and takes ownership of
				// it, so it is released here.
				return global::Java.Lang.Object.GetObject<global::Com.Zebra.Barcode.Sdk.BarcodeScannerType> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
			}
		}
	}

	public unsafe string HardwareId {
		[global::Android.Runtime.Register ("getHardwareId", "()Ljava/lang/String;", "")]
		get {
			try {
				var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod ("getHardwareId.()Ljava/lang/String;", this, null);
				// Converts the Java string to a managed string and releases the local reference.
				return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
			}
		}
	}

	public unsafe int Id {
		[global::Android.Runtime.Register ("getId", "()I", "")]
		get {
			try {
				// A primitive int comes back directly, so there is no reference to release.
				int __rm = _members.InstanceMethods.InvokeAbstractInt32Method ("getId.()I", this, null);
				return __rm;
			} finally {
			}
		}
	}

	public unsafe string Name {
		[global::Android.Runtime.Register ("getName", "()Ljava/lang/String;", "")]
		get {
			try {
				var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod ("getName.()Ljava/lang/String;", this, null);
				return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
			}
		}
	}

	[global::Android.Runtime.Register ("equalsObject", "(Ljava/lang/Object;)Z", "")]
	public unsafe bool EqualsObject (global::Java.Lang.Object deviceInfo)
	{
		try {
			var __args = stackalloc global::Java.Interop.JniArgumentValue [1];
			// A null argument is passed to Java as a zero handle, which Java receives as null.
			__args [0] = new global::Java.Interop.JniArgumentValue ((deviceInfo == null) ? IntPtr.Zero : ((global::Java.Lang.Object) deviceInfo).Handle);
			bool __rm = _members.InstanceMethods.InvokeAbstractBooleanMethod ("equalsObject.(Ljava/lang/Object;)Z", this, __args);
			return __rm;
		} finally {
			// Keeps deviceInfo reachable until the Java call has finished using its handle.
			GC.KeepAlive (deviceInfo);
		}
	}
}
