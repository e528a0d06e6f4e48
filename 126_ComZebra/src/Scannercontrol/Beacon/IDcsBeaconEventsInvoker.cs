/*
 * Wraps a Java object that implements the beacon-events interface so managed code can read its two
 * properties and call its three callbacks, and also supplies static entry points for the opposite
 * direction, where Java calls into a managed implementation. The constructor checks that the
 * handle implements the interface and keeps a global reference to the object's runtime class. Each
 * outgoing call looks up its JNI method ID on that class the first time it is used, caches the ID
 * in an instance field, marshals the arguments and invokes the method. Each static n_ method
 * resolves the managed object behind a Java reference and forwards the call to it. Dispose
 * releases the class reference.
 */
using Android.Runtime;
using System;
using System.Collections.Generic;

#nullable enable

namespace Com.Zebra.Scannercontrol.Beacon
{
    /// <summary>
    /// The registered Java name ties this wrapper to the interface, and DoNotGenerateAcw means no
    /// Java-side class is produced for it.
    /// </summary>
    [global::Android.Runtime.Register ("com/zebra/scannercontrol/beacon/IDcsBeaconEvents", DoNotGenerateAcw=true)]
    internal class IDcsBeaconEventsInvoker : global::Java.Lang.Object, global::Com.Zebra.Scannercontrol.Beacon.IDcsBeaconEvents {
        /// <summary>
        /// Binds the Java interface name to this managed type; the static java_class_ref below
        /// reads the interface's class handle from it, and Validate is its only user in this class.
        /// </summary>
        static readonly global::Java.Interop.JniPeerMembers _members = new global::Android.Runtime.XAPeerMembers ("com/zebra/scannercontrol/beacon/IDcsBeaconEvents", typeof (IDcsBeaconEventsInvoker));

        static IntPtr java_class_ref {
            get { return _members.JniPeerType.PeerReference.Handle; }
        }

        /// <summary>
        /// Global reference to the wrapped object's actual runtime class, not the interface. It is
        /// set in the constructor, serves every GetMethodID lookup and ThresholdClass, and is owned
        /// by this instance until Dispose frees it.
        /// </summary>
        IntPtr class_ref;
        [global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
        [global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
        public override global::Java.Interop.JniPeerMembers JniPeerMembers => _members;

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
        /// Returns the managed peer already registered for the handle, or creates one according to
        /// the ownership transfer; the result is nullable.
        /// </summary>
        public static global::Com.Zebra.Scannercontrol.Beacon.IDcsBeaconEvents? GetObject (IntPtr handle, JniHandleOwnership transfer)
        {
            return global::Java.Lang.Object.GetObject<global::Com.Zebra.Scannercontrol.Beacon.IDcsBeaconEvents> (handle, transfer);
        }

        /// <summary>
        /// Runs inside the base-constructor argument, before the base object takes the handle. A
        /// Java object that does not implement the interface raises InvalidCastException, and the
        /// message names its real Java class.
        /// </summary>
        static IntPtr Validate (IntPtr handle)
        {
            if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
                throw new InvalidCastException (
                    string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
                        JNIEnv.GetClassNameFromInstance (handle),
                        "com.zebra.scannercontrol.beacon.IDcsBeaconEvents"));
            return handle;
        }

        protected override void Dispose (bool disposing)
        {
            // The zero check keeps Dispose repeatable: a second call finds class_ref already reset
            // and does not delete the global reference twice.
            if (this.class_ref != IntPtr.Zero)
                JNIEnv.DeleteGlobalRef (this.class_ref);
            this.class_ref = IntPtr.Zero;
            base.Dispose (disposing);
        }

        public IDcsBeaconEventsInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
        {
            // GetObjectClass returns a local reference that is valid only in the current JNI
            // frame. It is promoted to a global reference so the class survives later calls from
            // any thread, and the local one is freed at once so it does not take up a
            // local-reference slot.
            IntPtr local_ref = JNIEnv.GetObjectClass (Handle);
            this.class_ref = JNIEnv.NewGlobalRef (local_ref);
            JNIEnv.DeleteLocalRef (local_ref);
        }

        /// <summary>
        /// Cached delegate for the getBeaconFilters entry point. GetGetBeaconFiltersHandler creates
        /// it on the first request and returns the same instance afterwards.
        /// </summary>
        static Delegate? cb_getBeaconFilters;
#pragma warning disable 0169
        /// <summary>
        /// The lazy setup uses no lock. Concurrent first calls may each build a delegate, and every
        /// one of them wraps the same n_GetBeaconFilters.
        /// </summary>
        static Delegate GetGetBeaconFiltersHandler ()
        {
            if (cb_getBeaconFilters == null)
                cb_getBeaconFilters = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetBeaconFilters);
            return cb_getBeaconFilters;
        }

        /// <summary>
        /// Entry point used when Java calls getBeaconFilters on a managed implementation.
        /// DoNotTransfer leaves the caller's reference with the JNI caller, and the property value
        /// comes back as a fresh local reference for Java to receive.
        /// </summary>
        static IntPtr n_GetBeaconFilters (IntPtr jnienv, IntPtr native__this)
        {
            global::Com.Zebra.Scannercontrol.Beacon.IDcsBeaconEvents __this = global::Java.Lang.Object.GetObject<global::Com.Zebra.Scannercontrol.Beacon.IDcsBeaconEvents> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
            return JNIEnv.ToLocalJniHandle (__this.BeaconFilters);
        }
#pragma warning restore 0169

        IntPtr id_getBeaconFilters;
        public global::Com.Zebra.Scannercontrol.Beacon.Entities.ZebraBeaconFilter BeaconFilters {
            get {
                // The method ID is resolved on first access and cached for this instance. The
                // signature string has to match the Java declaration exactly for the lookup to
                // find the method.
                if (id_getBeaconFilters == IntPtr.Zero)
                    id_getBeaconFilters = JNIEnv.GetMethodID (class_ref, "getBeaconFilters", "()Lcom/zebra/scannercontrol/beacon/entities/ZebraBeaconFilter;");
                // CallObjectMethod returns a local reference. TransferLocalRef hands it to the
                // managed wrapper, so no explicit DeleteLocalRef follows, and the null-forgiving
                // operator assumes the Java side returns an object.
                return global::Java.Lang.Object.GetObject<global::Com.Zebra.Scannercontrol.Beacon.Entities.ZebraBeaconFilter> (JNIEnv.CallObjectMethod (Handle, id_getBeaconFilters), JniHandleOwnership.TransferLocalRef)!;
            }
        }

        static Delegate? cb_getBeaconScanEnable;
#pragma warning disable 0169
        static Delegate GetGetBeaconScanEnableHandler ()
        {
            if (cb_getBeaconScanEnable == null)
                cb_getBeaconScanEnable = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_Z) n_GetBeaconScanEnable);
            return cb_getBeaconScanEnable;
        }

        /// <summary>
        /// Boolean counterpart of n_GetBeaconFilters. The value is returned directly, so there are
        /// no references to create or free.
        /// </summary>
        static bool n_GetBeaconScanEnable (IntPtr jnienv, IntPtr native__this)
        {
            global::Com.Zebra.Scannercontrol.Beacon.IDcsBeaconEvents __this = global::Java.Lang.Object.GetObject<global::Com.Zebra.Scannercontrol.Beacon.IDcsBeaconEvents> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
            return __this.BeaconScanEnable;
        }
#pragma warning restore 0169

        IntPtr id_getBeaconScanEnable;
        public bool BeaconScanEnable {
            get {
                if (id_getBeaconScanEnable == IntPtr.Zero)
                    id_getBeaconScanEnable = JNIEnv.GetMethodID (class_ref, "getBeaconScanEnable", "()Z");
                // A primitive boolean result, so nothing needs releasing after the call.
                return JNIEnv.CallBooleanMethod (Handle, id_getBeaconScanEnable);
            }
        }

        static Delegate? cb_onBeaconRemoved_Ljava_util_ArrayList_Lcom_zebra_scannercontrol_beacon_entities_ZebraBeacon_;
#pragma warning disable 0169
        static Delegate GetOnBeaconRemoved_Ljava_util_ArrayList_Lcom_zebra_scannercontrol_beacon_entities_ZebraBeacon_Handler ()
        {
            if (cb_onBeaconRemoved_Ljava_util_ArrayList_Lcom_zebra_scannercontrol_beacon_entities_ZebraBeacon_ == null)
                cb_onBeaconRemoved_Ljava_util_ArrayList_Lcom_zebra_scannercontrol_beacon_entities_ZebraBeacon_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLL_V) n_OnBeaconRemoved_Ljava_util_ArrayList_Lcom_zebra_scannercontrol_beacon_entities_ZebraBeacon_);
            return cb_onBeaconRemoved_Ljava_util_ArrayList_Lcom_zebra_scannercontrol_beacon_entities_ZebraBeacon_;
        }

        /// <summary>
        /// Java-to-managed path for onBeaconRemoved. The list and the beacon arrive as references
        /// owned by the Java caller, so both are wrapped with DoNotTransfer and not freed here.
        /// </summary>
        static void n_OnBeaconRemoved_Ljava_util_ArrayList_Lcom_zebra_scannercontrol_beacon_entities_ZebraBeacon_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
        {
            global::Com.Zebra.Scannercontrol.Beacon.IDcsBeaconEvents __this = global::Java.Lang.Object.GetObject<global::Com.Zebra.Scannercontrol.Beacon.IDcsBeaconEvents> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
            // FromJniHandle gives a managed IList view over the Java list. It is declared
            // nullable, and that possible null is passed through unchanged.
            global::System.Collections.Generic.IList<global::Com.Zebra.Scannercontrol.Beacon.Entities.ZebraBeacon>? p0 = global::Android.Runtime.JavaList<global::Com.Zebra.Scannercontrol.Beacon.Entities.ZebraBeacon>.FromJniHandle (native_p0, JniHandleOwnership.DoNotTransfer);
            global::Com.Zebra.Scannercontrol.Beacon.Entities.ZebraBeacon p1 = global::Java.Lang.Object.GetObject<global::Com.Zebra.Scannercontrol.Beacon.Entities.ZebraBeacon> (native_p1, JniHandleOwnership.DoNotTransfer)!;
            __this.OnBeaconRemoved (p0, p1);
        }
#pragma warning restore 0169

        IntPtr id_onBeaconRemoved_Ljava_util_ArrayList_Lcom_zebra_scannercontrol_beacon_entities_ZebraBeacon_;
        /// <summary>
        /// Managed-to-Java path. The list needs conversion to a Java handle, while the beacon
        /// already has one that can be passed as it is.
        /// </summary>
        public unsafe void OnBeaconRemoved (global::System.Collections.Generic.IList<global::Com.Zebra.Scannercontrol.Beacon.Entities.ZebraBeacon> p0, global::Com.Zebra.Scannercontrol.Beacon.Entities.ZebraBeacon p1)
        {
            if (id_onBeaconRemoved_Ljava_util_ArrayList_Lcom_zebra_scannercontrol_beacon_entities_ZebraBeacon_ == IntPtr.Zero)
                id_onBeaconRemoved_Ljava_util_ArrayList_Lcom_zebra_scannercontrol_beacon_entities_ZebraBeacon_ = JNIEnv.GetMethodID (class_ref, "onBeaconRemoved", "(Ljava/util/ArrayList;Lcom/zebra/scannercontrol/beacon/entities/ZebraBeacon;)V");
            // ToLocalJniHandle creates a new local reference that this method owns and must delete
            // after the call.
            IntPtr native_p0 = global::Android.Runtime.JavaList<global::Com.Zebra.Scannercontrol.Beacon.Entities.ZebraBeacon>.ToLocalJniHandle (p0);
            // Two argument slots in the order of the JNI signature: the list first, then the
            // beacon.
            JValue* __args = stackalloc JValue [2];
            __args [0] = new JValue (native_p0);
            // A null beacon is sent as a null Java reference. Otherwise its existing handle is
            // borrowed rather than duplicated, so it is not deleted afterwards.
            __args [1] = new JValue (p1 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p1).Handle);
            JNIEnv.CallVoidMethod  (((global::Java.Lang.Object) this).Handle, id_onBeaconRemoved_Ljava_util_ArrayList_Lcom_zebra_scannercontrol_beacon_entities_ZebraBeacon_, __args);
            // Freed only after CallVoidMethod returns, because Java is still using the list
            // reference while the call runs.
            JNIEnv.DeleteLocalRef (native_p0);
        }

        static Delegate? cb_onBeaconUpdated_Ljava_util_ArrayList_Lcom_zebra_scannercontrol_beacon_entities_ZebraBeacon_;
#pragma warning disable 0169
        static Delegate GetOnBeaconUpdated_Ljava_util_ArrayList_Lcom_zebra_scannercontrol_beacon_entities_ZebraBeacon_Handler ()
        {
            if (cb_onBeaconUpdated_Ljava_util_ArrayList_Lcom_zebra_scannercontrol_beacon_entities_ZebraBeacon_ == null)
                cb_onBeaconUpdated_Ljava_util_ArrayList_Lcom_zebra_scannercontrol_beacon_entities_ZebraBeacon_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLL_V) n_OnBeaconUpdated_Ljava_util_ArrayList_Lcom_zebra_scannercontrol_beacon_entities_ZebraBeacon_);
            return cb_onBeaconUpdated_Ljava_util_ArrayList_Lcom_zebra_scannercontrol_beacon_entities_ZebraBeacon_;
        }

        /// <summary>
        /// Same marshaling as the removal entry point, forwarded to OnBeaconUpdated.
        /// </summary>
        static void n_OnBeaconUpdated_Ljava_util_ArrayList_Lcom_zebra_scannercontrol_beacon_entities_ZebraBeacon_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
        {
            global::Com.Zebra.Scannercontrol.Beacon.IDcsBeaconEvents __this = global::Java.Lang.Object.GetObject<global::Com.Zebra.Scannercontrol.Beacon.IDcsBeaconEvents> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
            global::System.Collections.Generic.IList<global::Com.Zebra.Scannercontrol.Beacon.Entities.ZebraBeacon>? p0 = global::Android.Runtime.JavaList<global::Com.Zebra.Scannercontrol.Beacon.Entities.ZebraBeacon>.FromJniHandle (native_p0, JniHandleOwnership.DoNotTransfer);
            global::Com.Zebra.Scannercontrol.Beacon.Entities.ZebraBeacon p1 = global::Java.Lang.Object.GetObject<global::Com.Zebra.Scannercontrol.Beacon.Entities.ZebraBeacon> (native_p1, JniHandleOwnership.DoNotTransfer)!;
            __this.OnBeaconUpdated (p0, p1);
        }
#pragma warning restore 0169

        IntPtr id_onBeaconUpdated_Ljava_util_ArrayList_Lcom_zebra_scannercontrol_beacon_entities_ZebraBeacon_;
        /// <summary>
        /// Same sequence as OnBeaconRemoved with the onBeaconUpdated method ID: look it up once,
        /// convert the list, call, then delete the list reference.
        /// </summary>
        public unsafe void OnBeaconUpdated (global::System.Collections.Generic.IList<global::Com.Zebra.Scannercontrol.Beacon.Entities.ZebraBeacon> p0, global::Com.Zebra.Scannercontrol.Beacon.Entities.ZebraBeacon p1)
        {
            if (id_onBeaconUpdated_Ljava_util_ArrayList_Lcom_zebra_scannercontrol_beacon_entities_ZebraBeacon_ == IntPtr.Zero)
                id_onBeaconUpdated_Ljava_util_ArrayList_Lcom_zebra_scannercontrol_beacon_entities_ZebraBeacon_ = JNIEnv.GetMethodID (class_ref, "onBeaconUpdated", "(Ljava/util/ArrayList;Lcom/zebra/scannercontrol/beacon/entities/ZebraBeacon;)V");
            IntPtr native_p0 = global::Android.Runtime.JavaList<global::Com.Zebra.Scannercontrol.Beacon.Entities.ZebraBeacon>.ToLocalJniHandle (p0);
            JValue* __args = stackalloc JValue [2];
            __args [0] = new JValue (native_p0);
            __args [1] = new JValue (p1 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p1).Handle);
            JNIEnv.CallVoidMethod  (((global::Java.Lang.Object) this).Handle, id_onBeaconUpdated_Ljava_util_ArrayList_Lcom_zebra_scannercontrol_beacon_entities_ZebraBeacon_, __args);
            // Releases the list reference created a few lines earlier, matching the pattern in
            // OnBeaconRemoved.
            JNIEnv.DeleteLocalRef (native_p0);
        }

        static Delegate? cb_onFoundBeacon_Ljava_util_ArrayList_Lcom_zebra_scannercontrol_beacon_entities_ZebraBeacon_;
#pragma warning disable 0169
        static Delegate GetOnFoundBeacon_Ljava_util_ArrayList_Lcom_zebra_scannercontrol_beacon_entities_ZebraBeacon_Handler ()
        {
            if (cb_onFoundBeacon_Ljava_util_ArrayList_Lcom_zebra_scannercontrol_beacon_entities_ZebraBeacon_ == null)
                cb_onFoundBeacon_Ljava_util_ArrayList_Lcom_zebra_scannercontrol_beacon_entities_ZebraBeacon_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLL_V) n_OnFoundBeacon_Ljava_util_ArrayList_Lcom_zebra_scannercontrol_beacon_entities_ZebraBeacon_);
            return cb_onFoundBeacon_Ljava_util_ArrayList_Lcom_zebra_scannercontrol_beacon_entities_ZebraBeacon_;
        }

        /// <summary>
        /// Java-to-managed path for onFoundBeacon. Both arguments stay owned by the Java caller.
        /// </summary>
        static void n_OnFoundBeacon_Ljava_util_ArrayList_Lcom_zebra_scannercontrol_beacon_entities_ZebraBeacon_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
        {
            global::Com.Zebra.Scannercontrol.Beacon.IDcsBeaconEvents __this = global::Java.Lang.Object.GetObject<global::Com.Zebra.Scannercontrol.Beacon.IDcsBeaconEvents> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
            global::System.Collections.Generic.IList<global::Com.Zebra.Scannercontrol.Beacon.Entities.ZebraBeacon>? p0 = global::Android.Runtime.JavaList<global::Com.Zebra.Scannercontrol.Beacon.Entities.ZebraBeacon>.FromJniHandle (native_p0, JniHandleOwnership.DoNotTransfer);
            global::Com.Zebra.Scannercontrol.Beacon.Entities.ZebraBeacon p1 = global::Java.Lang.Object.GetObject<global::Com.Zebra.Scannercontrol.Beacon.Entities.ZebraBeacon> (native_p1, JniHandleOwnership.DoNotTransfer)!;
            __this.OnFoundBeacon (p0, p1);
        }
#pragma warning restore 0169

        IntPtr id_onFoundBeacon_Ljava_util_ArrayList_Lcom_zebra_scannercontrol_beacon_entities_ZebraBeacon_;
        /// <summary>
        /// Same pattern as the other two callbacks. Each method caches its own ID field, so the
        /// first call to each pays for a separate GetMethodID.
        /// </summary>
        public unsafe void OnFoundBeacon (global::System.Collections.Generic.IList<global::Com.Zebra.Scannercontrol.Beacon.Entities.ZebraBeacon> p0, global::Com.Zebra.Scannercontrol.Beacon.Entities.ZebraBeacon p1)
        {
            if (id_onFoundBeacon_Ljava_util_ArrayList_Lcom_zebra_scannercontrol_beacon_entities_ZebraBeacon_ == IntPtr.Zero)
                id_onFoundBeacon_Ljava_util_ArrayList_Lcom_zebra_scannercontrol_beacon_entities_ZebraBeacon_ = JNIEnv.GetMethodID (class_ref, "onFoundBeacon", "(Ljava/util/ArrayList;Lcom/zebra/scannercontrol/beacon/entities/ZebraBeacon;)V");
            IntPtr native_p0 = global::Android.Runtime.JavaList<global::Com.Zebra.Scannercontrol.Beacon.Entities.ZebraBeacon>.ToLocalJniHandle (p0);
            JValue* __args = stackalloc JValue [2];
            __args [0] = new JValue (native_p0);
            __args [1] = new JValue (p1 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p1).Handle);
            JNIEnv.CallVoidMethod  (((global::Java.Lang.Object) this).Handle, id_onFoundBeacon_Ljava_util_ArrayList_Lcom_zebra_scannercontrol_beacon_entities_ZebraBeacon_, __args);
            // Deleting here keeps repeated callbacks from building up local references in a
            // long-lived JNI frame.
            JNIEnv.DeleteLocalRef (native_p0);
        }

    }
}
