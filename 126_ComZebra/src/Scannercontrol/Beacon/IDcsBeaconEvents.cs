/*
 * Declares the .NET binding of a Java callback interface for beacon scanning. Each member's
 * Register attribute maps it to a Java method name, a JNI signature and a handler getter on the
 * named invoker type. An implementer supplies a filter object and a boolean through two getters
 * and receives three callbacks, each given a beacon list plus one beacon. Warning 1591 (missing
 * XML docs) is off until the closing restore.
 */
#pragma warning disable 1591

namespace Com.Zebra.Scannercontrol.Beacon {
	[global::Android.Runtime.Register ("com/zebra/scannercontrol/beacon/IDcsBeaconEvents", "", "Com.Zebra.Scannercontrol.Beacon.IDcsBeaconEventsInvoker")]
	public partial interface IDcsBeaconEvents : global::Android.Runtime.IJavaObject, global::System.IDisposable, global::Java.Interop.IJavaPeerable
	{

		global::Com.Zebra.Scannercontrol.Beacon.Entities.ZebraBeaconFilter BeaconFilters {
			// The signature "()L...;" means no arguments and an object return of the filter type;
			// the handler lives in the ZebraAndroidScannerLibrary assembly.
			[global::Android.Runtime.Register ("getBeaconFilters", "()Lcom/zebra/scannercontrol/beacon/entities/ZebraBeaconFilter;", "GetGetBeaconFiltersHandler:Com.Zebra.Scannercontrol.Beacon.IDcsBeaconEventsInvoker, ZebraAndroidScannerLibrary")]
			get;
		}

		bool BeaconScanEnable {
			// "()Z" is the JNI code for a boolean return, matching this C# bool.
			[global::Android.Runtime.Register ("getBeaconScanEnable", "()Z", "GetGetBeaconScanEnableHandler:Com.Zebra.Scannercontrol.Beacon.IDcsBeaconEventsInvoker, ZebraAndroidScannerLibrary")]
			get;
		}

		/// <summary>
		/// The Java ArrayList parameter is bound to IList of ZebraBeacon here; the trailing V means
		/// a void return.
		/// </summary>
		[global::Android.Runtime.Register ("onBeaconRemoved", "(Ljava/util/ArrayList;Lcom/zebra/scannercontrol/beacon/entities/ZebraBeacon;)V", "GetOnBeaconRemoved_Ljava_util_ArrayList_Lcom_zebra_scannercontrol_beacon_entities_ZebraBeacon_Handler:Com.Zebra.Scannercontrol.Beacon.IDcsBeaconEventsInvoker, ZebraAndroidScannerLibrary")]
		void OnBeaconRemoved (global::System.Collections.Generic.IList<global::Com.Zebra.Scannercontrol.Beacon.Entities.ZebraBeacon> p0, global::Com.Zebra.Scannercontrol.Beacon.Entities.ZebraBeacon p1);

		/// <summary>
		/// Uses the same JNI signature as OnBeaconRemoved and differs only in the Java method name
		/// and handler.
		/// </summary>
		[global::Android.Runtime.Register ("onBeaconUpdated", "(Ljava/util/ArrayList;Lcom/zebra/scannercontrol/beacon/entities/ZebraBeacon;)V", "GetOnBeaconUpdated_Ljava_util_ArrayList_Lcom_zebra_scannercontrol_beacon_entities_ZebraBeacon_Handler:Com.Zebra.Scannercontrol.Beacon.IDcsBeaconEventsInvoker, ZebraAndroidScannerLibrary")]
		void OnBeaconUpdated (global::System.Collections.Generic.IList<global::Com.Zebra.Scannercontrol.Beacon.Entities.ZebraBeacon> p0, global::Com.Zebra.Scannercontrol.Beacon.Entities.ZebraBeacon p1);

		/// <summary>
		/// Uses the same parameter shapes as the other two callbacks.
		/// </summary>
		[global::Android.Runtime.Register ("onFoundBeacon", "(Ljava/util/ArrayList;Lcom/zebra/scannercontrol/beacon/entities/ZebraBeacon;)V", "GetOnFoundBeacon_Ljava_util_ArrayList_Lcom_zebra_scannercontrol_beacon_entities_ZebraBeacon_Handler:Com.Zebra.Scannercontrol.Beacon.IDcsBeaconEventsInvoker, ZebraAndroidScannerLibrary")]
		void OnFoundBeacon (global::System.Collections.Generic.IList<global::Com.Zebra.Scannercontrol.Beacon.Entities.ZebraBeacon> p0, global::Com.Zebra.Scannercontrol.Beacon.Entities.ZebraBeacon p1);

	}
}
#pragma warning restore 1591
