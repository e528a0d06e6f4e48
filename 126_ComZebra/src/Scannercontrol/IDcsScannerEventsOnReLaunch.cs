namespace Com.Zebra.Scannercontrol
{
	/// <java-name>
	/// com/zebra/scannercontrol/IDcsScannerEventsOnReLaunch
	/// </java-name>
	[global::Android.Runtime.Register ("com/zebra/scannercontrol/IDcsScannerEventsOnReLaunch", "", "Com.Zebra.Scannercontrol.IDcsScannerEventsOnReLaunchInvoker")]
	public interface IDcsScannerEventsOnReLaunch : global::Android.Runtime.IJavaObject, global::System.IDisposable, global::Java.Interop.IJavaPeerable
	{
	

		#region " Methods and Properties "

		/// <java-name>
		/// onConnectingToLastConnectedScanner
		/// </java-name>
		[global::Android.Runtime.Register ("onConnectingToLastConnectedScanner", "(Landroid/bluetooth/BluetoothDevice;)V", "GetOnConnectingToLastConnectedScanner_Landroid_bluetooth_BluetoothDevice_Handler:Com.Zebra.Scannercontrol.IDcsScannerEventsOnReLaunchInvoker, DalveTo")]
		 void OnConnectingToLastConnectedScanner (global::Android.Bluetooth.BluetoothDevice p0);

		/// <java-name>
		/// onLastConnectedScannerDetect
		/// </java-name>
		[global::Android.Runtime.Register ("onLastConnectedScannerDetect", "(Landroid/bluetooth/BluetoothDevice;)Z", "GetOnLastConnectedScannerDetect_Landroid_bluetooth_BluetoothDevice_Handler:Com.Zebra.Scannercontrol.IDcsScannerEventsOnReLaunchInvoker, DalveTo")]
		 bool OnLastConnectedScannerDetect (global::Android.Bluetooth.BluetoothDevice p0);

		/// <java-name>
		/// onScannerDisconnect
		/// </java-name>
		[global::Android.Runtime.Register ("onScannerDisconnect", "()V", "GetOnScannerDisconnectHandler:Com.Zebra.Scannercontrol.IDcsScannerEventsOnReLaunchInvoker, DalveTo")]
		 void OnScannerDisconnect ();

		#endregion
	}
}
