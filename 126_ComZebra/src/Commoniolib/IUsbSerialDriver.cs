/*
 * Binds a Java USB serial driver type to .NET as an interface whose two read-only property getters
 * are each registered against a Java method name and JNI signature, with the registration naming
 * the invoker class that carries the calls.
 */
namespace Com.Zebra.Commoniolib
{
	/// <java-name>
	/// com/zebra/commoniolib/UsbSerialDriver
	/// </java-name>
	[global::Android.Runtime.Register ("com/zebra/commoniolib/UsbSerialDriver", "", "Com.Zebra.Commoniolib.IUsbSerialDriverInvoker")]
	public interface IUsbSerialDriver : global::Android.Runtime.IJavaObject, global::System.IDisposable, global::Java.Interop.IJavaPeerable
	{
	

		#region " Methods and Properties "

		/// <java-name>
		/// getDevice
		/// </java-name>
		 global::Android.Hardware.Usb.UsbDevice Device {
			// The JNI signature takes no arguments and returns an Android UsbDevice.
			[global::Android.Runtime.Register ("getDevice", "()Landroid/hardware/usb/UsbDevice;", "GetGetDeviceHandler:Com.Zebra.Commoniolib.IUsbSerialDriverInvoker, DalveTo")]
			get;
		}

		/// <java-name>
		/// getPorts
		/// </java-name>
		 global::System.Collections.Generic.IList<global::Com.Zebra.Commoniolib.IUsbSerialPort> Ports {
			// Java declares a raw java.util.List, which this binding exposes as a typed list of
			// port interfaces.
			[global::Android.Runtime.Register ("getPorts", "()Ljava/util/List;", "GetGetPortsHandler:Com.Zebra.Commoniolib.IUsbSerialDriverInvoker, DalveTo")]
			get;
		}

		#endregion
	}
}
