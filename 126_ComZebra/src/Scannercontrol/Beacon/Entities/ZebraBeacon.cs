/*
 * Wraps a Java beacon object so managed code can read and write its properties through JNI, and
 * lets Java calls on those same members reach managed overrides. Each outward call builds a
 * "name.signature" id, packs any argument into a stack-allocated JniArgumentValue, and hands both
 * to the shared _members table, which resolves the Java method and invokes it on this instance.
 * Inward calls run the other way: a Get...Handler method builds a delegate once, caches it in a
 * static cb_ field and points it at a static n_ method. That n_ method finds the managed wrapper
 * for the Java this pointer and calls the virtual member. Strings and objects cross as JNI
 * references, and each path either takes over, leaves alone or deletes the reference it holds.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Zebra.Scannercontrol.Beacon.Entities {
    [Register ("com/zebra/scannercontrol/beacon/entities/ZebraBeacon", DoNotGenerateAcw = true)]
    public class ZebraBeacon : global::Java.Lang.Object {
        /// <summary>
        /// One members table for the whole class, keyed by the Java class path and the managed
        /// type. Every constructor, property and method here resolves its Java method through it.
        /// The path must name the same Java class as the Register attribute on the type, or ids are
        /// looked up on the wrong class.
        /// </summary>
        static readonly JniPeerMembers _members = new XAPeerMembers ("com/zebra/scannercontrol/beacon/entities/ZebraBeacon", typeof (ZebraBeacon));

        /// <summary>
        /// Cached callback delegates, one per Java method that a managed subclass can override.
        /// Each stays null until its Get...Handler method is first asked for it, and is reused
        /// after that.
        /// </summary>
        static Delegate cb_isAutoCommunicationSessionReestablishment;
        static Delegate cb_setAutoCommunicationSessionReestablishment_Z;
        static Delegate cb_getConnectionType;
        static Delegate cb_setConnectionType_Lcom_zebra_scannercontrol_DCSSDKDefs_DCSSDK_CONN_TYPES_;
        /// <summary>
        /// The two ScannerID callbacks carry a plain int, so their n_ methods need no reference
        /// conversion.
        /// </summary>
        static Delegate cb_getScannerID;
        static Delegate cb_setScannerID_I;
        /// <summary>
        /// Sixteen getter callbacks for the z-prefixed string members. They line up one to one with
        /// the sixteen setter callbacks that follow.
        /// </summary>
        static Delegate cb_getzBatteryChargeStatus;
        static Delegate cb_getzBatteryPercentage;
        static Delegate cb_getzBeaconCode;
        static Delegate cb_getzCompanyId;
        static Delegate cb_getzConfigFileName;
        static Delegate cb_getzConnected;
        static Delegate cb_getzDateOfManufacture;
        static Delegate cb_getzInCradle;
        static Delegate cb_getzInMotion;
        static Delegate cb_getzModelNumber;
        static Delegate cb_getzProductReleaseName;
        static Delegate cb_getzRSSIPowerReference;
        static Delegate cb_getzReserved;
        static Delegate cb_getzScannerBeaconCode;
        static Delegate cb_getzSerialNumber;
        static Delegate cb_getzVirtualTetherAlarm;
        /// <summary>
        /// Setter callbacks for the same sixteen string members. Each one receives the incoming
        /// value as a JNI string reference.
        /// </summary>
        static Delegate cb_setzBatteryChargeStatus_Ljava_lang_String_;
        static Delegate cb_setzBatteryPercentage_Ljava_lang_String_;
        static Delegate cb_setzBeaconCode_Ljava_lang_String_;
        static Delegate cb_setzCompanyId_Ljava_lang_String_;
        static Delegate cb_setzConfigFileName_Ljava_lang_String_;
        static Delegate cb_setzConnected_Ljava_lang_String_;
        static Delegate cb_setzDateOfManufacture_Ljava_lang_String_;
        static Delegate cb_setzInCradle_Ljava_lang_String_;
        static Delegate cb_setzInMotion_Ljava_lang_String_;
        static Delegate cb_setzModelNumber_Ljava_lang_String_;
        static Delegate cb_setzProductReleaseName_Ljava_lang_String_;
        static Delegate cb_setzRSSIPowerReference_Ljava_lang_String_;
        static Delegate cb_setzReserved_Ljava_lang_String_;
        static Delegate cb_setzScannerBeaconCode_Ljava_lang_String_;
        static Delegate cb_setzSerialNumber_Ljava_lang_String_;
        static Delegate cb_setzVirtualTetherAlarm_Ljava_lang_String_;

        /// <summary>
        /// Raw handle of the Java class reference held by _members, for code that needs the class
        /// itself rather than a call routed through the members table.
        /// </summary>
        internal static IntPtr class_ref {
            get { return _members.JniPeerType.PeerReference.Handle; }
        }

        [global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
        [global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
        public override JniPeerMembers JniPeerMembers {
            get { return _members; }
        }

        [global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
        [global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
        protected override IntPtr ThresholdClass {
            get { return _members.JniPeerType.PeerReference.Handle; }
        }

        [global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
        [global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
        protected override Type ThresholdType {
            get { return _members.ManagedPeerType; }
        }

        /// <summary>
        /// Wraps a Java object that already exists. transfer says whether this wrapper takes over
        /// the incoming JNI reference or must leave it with its current owner, so a wrong value
        /// either leaks a reference or deletes one still in use.
        /// </summary>
        protected ZebraBeacon (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {
        }

        [Register (".ctor", "()V", "")]
        public unsafe ZebraBeacon () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer) {
            const string __id = "()V";

            // A non-zero handle here means the Java object already exists and this managed peer is
            // being attached to it. Creating a second Java object would break that pairing, so the
            // constructor returns at once.
            if (((global::Java.Lang.Object) this).Handle != IntPtr.Zero)
                return;

            try {
                // Passes the runtime type rather than typeof(ZebraBeacon), so a managed subclass
                // is created as its own registered Java class. The null argument list matches
                // "()V", which takes no arguments.
                var __r = _members.InstanceMethods.StartCreateInstance (__id, ((object) this).GetType (), null);
                // The handle arrives as a local reference, and TransferLocalRef hands its
                // ownership to this wrapper. Setting it between the start and finish steps means
                // the instance is already bound to this wrapper when FinishCreateInstance
                // completes construction with the same "()V" id.
                SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
                _members.InstanceMethods.FinishCreateInstance (__id, this, null);
            } finally {
            }
        }

        /// <summary>
        /// Named as the connector in the getter's Register attribute. It returns the delegate that
        /// lets a Java call of isAutoCommunicationSessionReestablishment reach the managed
        /// property, building the delegate on the first request.
        /// </summary>
        static Delegate GetIsAutoCommunicationSessionReestablishmentHandler () {
            // Built once and kept in a static field, so every request returns the same delegate
            // instance. The field also keeps that delegate reachable while native code may still
            // call through it.
            if (cb_isAutoCommunicationSessionReestablishment == null)
                cb_isAutoCommunicationSessionReestablishment = JNINativeWrapper.CreateDelegate (new _JniMarshal_PP_Z (n_IsAutoCommunicationSessionReestablishment));
            return cb_isAutoCommunicationSessionReestablishment;
        }

        /// <summary>
        /// Java calls this entry point. native__this is borrowed for the length of the call, so
        /// GetObject uses DoNotTransfer. The property read dispatches virtually, so a managed
        /// override answers, and the bool goes back unchanged.
        /// </summary>
        static bool n_IsAutoCommunicationSessionReestablishment (IntPtr jnienv, IntPtr native__this) {
            var __this = global::Java.Lang.Object.GetObject<ZebraBeacon> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return __this.AutoCommunicationSessionReestablishment;
        }

        /// <summary>
        /// Connector for the boolean setter. Its delegate type must match
        /// n_SetAutoCommunicationSessionReestablishment_Z's two pointers, bool argument and void
        /// return, or the delegate construction does not compile.
        /// </summary>
        static Delegate GetSetAutoCommunicationSessionReestablishment_ZHandler () {
            if (cb_setAutoCommunicationSessionReestablishment_Z == null)
                cb_setAutoCommunicationSessionReestablishment_Z = JNINativeWrapper.CreateDelegate (new _JniMarshal_PPZ_V (n_SetAutoCommunicationSessionReestablishment_Z));
            return cb_setAutoCommunicationSessionReestablishment_Z;
        }

        /// <summary>
        /// Java-to-managed path for the setter. The bool needs no conversion, and the assignment
        /// runs any managed override of the property setter.
        /// </summary>
        static void n_SetAutoCommunicationSessionReestablishment_Z (IntPtr jnienv, IntPtr native__this, bool autoCommunicationSessionReestablishment) {
            var __this = global::Java.Lang.Object.GetObject<ZebraBeacon> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            __this.AutoCommunicationSessionReestablishment = autoCommunicationSessionReestablishment;
        }

        /// <summary>
        /// Boolean flag held by the Java object. The getter and setter each map to one Java method,
        /// named in its Register attribute together with the exact JNI signature.
        /// </summary>
        public virtual unsafe bool AutoCommunicationSessionReestablishment {
            [Register ("isAutoCommunicationSessionReestablishment", "()Z", "GetIsAutoCommunicationSessionReestablishmentHandler")]
            get {
                // The id is the Java method name, a dot, then its JNI signature: "()Z" means no
                // arguments and a boolean result. _members resolves the method by this exact
                // string, so if it differs from the Java method the method cannot be resolved.
                const string __id = "isAutoCommunicationSessionReestablishment.()Z";
                try {
                    // No arguments, so null is passed in place of an argument array.
                    var __rm = _members.InstanceMethods.InvokeVirtualBooleanMethod (__id, this, null);
                    return __rm;
                } finally {
                }
            }
            [Register ("setAutoCommunicationSessionReestablishment", "(Z)V", "GetSetAutoCommunicationSessionReestablishment_ZHandler")]
            set {
                // "(Z)V" reads as one boolean argument and a void result, which is why one
                // argument slot follows.
                const string __id = "setAutoCommunicationSessionReestablishment.(Z)V";
                try {
                    // One slot because the signature takes one boolean. stackalloc keeps the array
                    // off the heap, and it is gone when the setter returns.
                    JniArgumentValue* __args = stackalloc JniArgumentValue [1];
                    __args [0] = new JniArgumentValue (value);
                    _members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
                } finally {
                }
            }
        }

        /// <summary>
        /// Connector for getConnectionType. It is built once, on first request, like the other
        /// handlers.
        /// </summary>
        static Delegate GetGetConnectionTypeHandler () {
            if (cb_getConnectionType == null)
                cb_getConnectionType = JNINativeWrapper.CreateDelegate (new _JniMarshal_PP_L (n_GetConnectionType));
            return cb_getConnectionType;
        }

        /// <summary>
        /// ToLocalJniHandle gives Java a new local reference to the Java side of the managed value,
        /// which is the form JNI expects for an object return.
        /// </summary>
        static IntPtr n_GetConnectionType (IntPtr jnienv, IntPtr native__this) {
            var __this = global::Java.Lang.Object.GetObject<ZebraBeacon> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return JNIEnv.ToLocalJniHandle (__this.ConnectionType);
        }

        /// <summary>
        /// Connector for setConnectionType. The long suffix spells out the parameter type from the
        /// JNI signature so that each overload keeps its own field.
        /// </summary>
        static Delegate GetSetConnectionType_Lcom_zebra_scannercontrol_DCSSDKDefs_DCSSDK_CONN_TYPES_Handler () {
            if (cb_setConnectionType_Lcom_zebra_scannercontrol_DCSSDKDefs_DCSSDK_CONN_TYPES_ == null)
                cb_setConnectionType_Lcom_zebra_scannercontrol_DCSSDKDefs_DCSSDK_CONN_TYPES_ = JNINativeWrapper.CreateDelegate (new _JniMarshal_PPL_V (n_SetConnectionType_Lcom_zebra_scannercontrol_DCSSDKDefs_DCSSDK_CONN_TYPES_));
            return cb_setConnectionType_Lcom_zebra_scannercontrol_DCSSDKDefs_DCSSDK_CONN_TYPES_;
        }

        /// <summary>
        /// native_connectionType is Java's argument reference, borrowed for the call. GetObject
        /// therefore uses DoNotTransfer and only wraps it, leaving deletion to Java's frame.
        /// </summary>
        static void n_SetConnectionType_Lcom_zebra_scannercontrol_DCSSDKDefs_DCSSDK_CONN_TYPES_ (IntPtr jnienv, IntPtr native__this, IntPtr native_connectionType) {
            var __this = global::Java.Lang.Object.GetObject<ZebraBeacon> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            var connectionType = global::Java.Lang.Object.GetObject<DCSSDKDefs.DCSSDK_CONN_TYPES> (native_connectionType, JniHandleOwnership.DoNotTransfer);
            __this.ConnectionType = connectionType;
        }

        /// <summary>
        /// Connection type as the Java DCSSDKDefs.DCSSDK_CONN_TYPES object. The "$" in the JNI
        /// signature marks DCSSDK_CONN_TYPES as nested inside DCSSDKDefs.
        /// </summary>
        public virtual unsafe DCSSDKDefs.DCSSDK_CONN_TYPES ConnectionType {
            [Register ("getConnectionType", "()Lcom/zebra/scannercontrol/DCSSDKDefs$DCSSDK_CONN_TYPES;", "GetGetConnectionTypeHandler")]
            get {
                const string __id = "getConnectionType.()Lcom/zebra/scannercontrol/DCSSDKDefs$DCSSDK_CONN_TYPES;";
                try {
                    var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
                    // TransferLocalRef hands the local reference returned by the Java getter to
                    // the wrapper lookup, which then owns releasing it, so none is left behind in
                    // the current frame.
                    return global::Java.Lang.Object.GetObject<DCSSDKDefs.DCSSDK_CONN_TYPES> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
                } finally {
                }
            }
            [Register ("setConnectionType", "(Lcom/zebra/scannercontrol/DCSSDKDefs$DCSSDK_CONN_TYPES;)V", "GetSetConnectionType_Lcom_zebra_scannercontrol_DCSSDKDefs_DCSSDK_CONN_TYPES_Handler")]
            set {
                const string __id = "setConnectionType.(Lcom/zebra/scannercontrol/DCSSDKDefs$DCSSDK_CONN_TYPES;)V";
                try {
                    JniArgumentValue* __args = stackalloc JniArgumentValue [1];
                    // A null value becomes IntPtr.Zero, which Java receives as null. Otherwise the
                    // wrapper's existing handle is passed directly, and no new reference is
                    // created.
                    __args [0] = new JniArgumentValue ((value == null) ? IntPtr.Zero : ((global::Java.Lang.Object) value).Handle);
                    _members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
                } finally {
                    // Keeps value reachable until the Java call has returned. Without it, the
                    // wrapper could be collected right after its handle was read, and that handle
                    // released while Java still uses it.
                    global::System.GC.KeepAlive (value);
                }
            }
        }

        /// <summary>
        /// Connector for getScannerID. Its delegate returns a plain int, so n_GetScannerID needs no
        /// reference conversion.
        /// </summary>
        static Delegate GetGetScannerIDHandler () {
            if (cb_getScannerID == null)
                cb_getScannerID = JNINativeWrapper.CreateDelegate (new _JniMarshal_PP_I (n_GetScannerID));
            return cb_getScannerID;
        }

        /// <summary>
        /// Forwards Java's getScannerID call to the managed property, so an override in a subclass
        /// supplies the number.
        /// </summary>
        static int n_GetScannerID (IntPtr jnienv, IntPtr native__this) {
            var __this = global::Java.Lang.Object.GetObject<ZebraBeacon> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return __this.ScannerID;
        }

        /// <summary>
        /// Connector for setScannerID. The _I suffix matches the single int parameter in "(I)V".
        /// </summary>
        static Delegate GetSetScannerID_IHandler () {
            if (cb_setScannerID_I == null)
                cb_setScannerID_I = JNINativeWrapper.CreateDelegate (new _JniMarshal_PPI_V (n_SetScannerID_I));
            return cb_setScannerID_I;
        }

        /// <summary>
        /// The int arrives by value, so only the this pointer needs a GetObject lookup before the
        /// assignment.
        /// </summary>
        static void n_SetScannerID_I (IntPtr jnienv, IntPtr native__this, int scannerID) {
            var __this = global::Java.Lang.Object.GetObject<ZebraBeacon> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            __this.ScannerID = scannerID;
        }

        /// <summary>
        /// Integer scanner id stored on the Java object. The getter and setter pass it straight
        /// through as a JNI int with no conversion.
        /// </summary>
        public virtual unsafe int ScannerID {
            [Register ("getScannerID", "()I", "GetGetScannerIDHandler")]
            get {
                const string __id = "getScannerID.()I";
                try {
                    // InvokeVirtualInt32Method matches the "I" return in "()I". A different invoke
                    // variant would not fit the Java method's result type.
                    var __rm = _members.InstanceMethods.InvokeVirtualInt32Method (__id, this, null);
                    return __rm;
                } finally {
                }
            }
            [Register ("setScannerID", "(I)V", "GetSetScannerID_IHandler")]
            set {
                const string __id = "setScannerID.(I)V";
                try {
                    // One int argument to match "(I)V". JniArgumentValue holds the value itself,
                    // not a reference, so there is nothing to release in the finally block.
                    JniArgumentValue* __args = stackalloc JniArgumentValue [1];
                    __args [0] = new JniArgumentValue (value);
                    _members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
                } finally {
                }
            }
        }

        /// <summary>
        /// Connector for the first z-prefixed string getter. This handler, n_ method and public
        /// method pattern repeats for all sixteen string getters below.
        /// </summary>
        static Delegate GetGetzBatteryChargeStatusHandler () {
            if (cb_getzBatteryChargeStatus == null)
                cb_getzBatteryChargeStatus = JNINativeWrapper.CreateDelegate (new _JniMarshal_PP_L (n_GetzBatteryChargeStatus));
            return cb_getzBatteryChargeStatus;
        }

        /// <summary>
        /// Java calls this to reach a managed override. NewString turns the managed result into a
        /// new Java string local reference, which becomes the JNI return value.
        /// </summary>
        static IntPtr n_GetzBatteryChargeStatus (IntPtr jnienv, IntPtr native__this) {
            var __this = global::Java.Lang.Object.GetObject<ZebraBeacon> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return JNIEnv.NewString (__this.GetzBatteryChargeStatus ());
        }

        [Register ("getzBatteryChargeStatus", "()Ljava/lang/String;", "GetGetzBatteryChargeStatusHandler")]
        public virtual unsafe string GetzBatteryChargeStatus () {
            const string __id = "getzBatteryChargeStatus.()Ljava/lang/String;";
            try {
                var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
                // GetString copies the Java string into a managed string. With TransferLocalRef it
                // also deletes the returned local reference, so repeated calls leave no references
                // behind.
                return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
            } finally {
            }
        }

        /// <summary>
        /// Connector for getzBatteryPercentage. The delegate type must match
        /// n_GetzBatteryPercentage's two pointer parameters and IntPtr return, or the construction
        /// does not compile.
        /// </summary>
        static Delegate GetGetzBatteryPercentageHandler () {
            if (cb_getzBatteryPercentage == null)
                cb_getzBatteryPercentage = JNINativeWrapper.CreateDelegate (new _JniMarshal_PP_L (n_GetzBatteryPercentage));
            return cb_getzBatteryPercentage;
        }

        /// <summary>
        /// Calls the virtual GetzBatteryPercentage, so a subclass override supplies the value, and
        /// hands Java a fresh string reference.
        /// </summary>
        static IntPtr n_GetzBatteryPercentage (IntPtr jnienv, IntPtr native__this) {
            var __this = global::Java.Lang.Object.GetObject<ZebraBeacon> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return JNIEnv.NewString (__this.GetzBatteryPercentage ());
        }

        [Register ("getzBatteryPercentage", "()Ljava/lang/String;", "GetGetzBatteryPercentageHandler")]
        public virtual unsafe string GetzBatteryPercentage () {
            const string __id = "getzBatteryPercentage.()Ljava/lang/String;";
            try {
                var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
                return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
            } finally {
            }
        }

        /// <summary>
        /// Connector for getzBeaconCode, cached after its first request.
        /// </summary>
        static Delegate GetGetzBeaconCodeHandler () {
            if (cb_getzBeaconCode == null)
                cb_getzBeaconCode = JNINativeWrapper.CreateDelegate (new _JniMarshal_PP_L (n_GetzBeaconCode));
            return cb_getzBeaconCode;
        }

        /// <summary>
        /// Managed override path for getzBeaconCode. The Java this pointer is borrowed, so
        /// DoNotTransfer is used.
        /// </summary>
        static IntPtr n_GetzBeaconCode (IntPtr jnienv, IntPtr native__this) {
            var __this = global::Java.Lang.Object.GetObject<ZebraBeacon> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return JNIEnv.NewString (__this.GetzBeaconCode ());
        }

        /// <summary>
        /// Reads the beacon code string through "()Ljava/lang/String;", which means no arguments
        /// and a String result.
        /// </summary>
        [Register ("getzBeaconCode", "()Ljava/lang/String;", "GetGetzBeaconCodeHandler")]
        public virtual unsafe string GetzBeaconCode () {
            const string __id = "getzBeaconCode.()Ljava/lang/String;";
            try {
                var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
                return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
            } finally {
            }
        }

        /// <summary>
        /// Connector for getzCompanyId.
        /// </summary>
        static Delegate GetGetzCompanyIdHandler () {
            if (cb_getzCompanyId == null)
                cb_getzCompanyId = JNINativeWrapper.CreateDelegate (new _JniMarshal_PP_L (n_GetzCompanyId));
            return cb_getzCompanyId;
        }

        /// <summary>
        /// Forwards Java's getzCompanyId call to GetzCompanyId and wraps the result as a new Java
        /// string.
        /// </summary>
        static IntPtr n_GetzCompanyId (IntPtr jnienv, IntPtr native__this) {
            var __this = global::Java.Lang.Object.GetObject<ZebraBeacon> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return JNIEnv.NewString (__this.GetzCompanyId ());
        }

        [Register ("getzCompanyId", "()Ljava/lang/String;", "GetGetzCompanyIdHandler")]
        public virtual unsafe string GetzCompanyId () {
            const string __id = "getzCompanyId.()Ljava/lang/String;";
            try {
                var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
                return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
            } finally {
            }
        }

        /// <summary>
        /// Connector for getzConfigFileName.
        /// </summary>
        static Delegate GetGetzConfigFileNameHandler () {
            if (cb_getzConfigFileName == null)
                cb_getzConfigFileName = JNINativeWrapper.CreateDelegate (new _JniMarshal_PP_L (n_GetzConfigFileName));
            return cb_getzConfigFileName;
        }

        /// <summary>
        /// Forwards Java's getzConfigFileName call to the virtual managed method and returns a new
        /// local string reference.
        /// </summary>
        static IntPtr n_GetzConfigFileName (IntPtr jnienv, IntPtr native__this) {
            var __this = global::Java.Lang.Object.GetObject<ZebraBeacon> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return JNIEnv.NewString (__this.GetzConfigFileName ());
        }

        [Register ("getzConfigFileName", "()Ljava/lang/String;", "GetGetzConfigFileNameHandler")]
        public virtual unsafe string GetzConfigFileName () {
            const string __id = "getzConfigFileName.()Ljava/lang/String;";
            try {
                var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
                return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
            } finally {
            }
        }

        /// <summary>
        /// Connector for getzConnected.
        /// </summary>
        static Delegate GetGetzConnectedHandler () {
            if (cb_getzConnected == null)
                cb_getzConnected = JNINativeWrapper.CreateDelegate (new _JniMarshal_PP_L (n_GetzConnected));
            return cb_getzConnected;
        }

        /// <summary>
        /// Forwards to GetzConnected. The value is a string, not a boolean, so any text the Java
        /// object holds passes through unchanged.
        /// </summary>
        static IntPtr n_GetzConnected (IntPtr jnienv, IntPtr native__this) {
            var __this = global::Java.Lang.Object.GetObject<ZebraBeacon> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return JNIEnv.NewString (__this.GetzConnected ());
        }

        [Register ("getzConnected", "()Ljava/lang/String;", "GetGetzConnectedHandler")]
        public virtual unsafe string GetzConnected () {
            const string __id = "getzConnected.()Ljava/lang/String;";
            try {
                var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
                return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
            } finally {
            }
        }

        /// <summary>
        /// Connector for getzDateOfManufacture.
        /// </summary>
        static Delegate GetGetzDateOfManufactureHandler () {
            if (cb_getzDateOfManufacture == null)
                cb_getzDateOfManufacture = JNINativeWrapper.CreateDelegate (new _JniMarshal_PP_L (n_GetzDateOfManufacture));
            return cb_getzDateOfManufacture;
        }

        /// <summary>
        /// Forwards to GetzDateOfManufacture and hands the string back to Java without any date
        /// parsing.
        /// </summary>
        static IntPtr n_GetzDateOfManufacture (IntPtr jnienv, IntPtr native__this) {
            var __this = global::Java.Lang.Object.GetObject<ZebraBeacon> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return JNIEnv.NewString (__this.GetzDateOfManufacture ());
        }

        [Register ("getzDateOfManufacture", "()Ljava/lang/String;", "GetGetzDateOfManufactureHandler")]
        public virtual unsafe string GetzDateOfManufacture () {
            const string __id = "getzDateOfManufacture.()Ljava/lang/String;";
            try {
                var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
                return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
            } finally {
            }
        }

        /// <summary>
        /// Connector for getzInCradle.
        /// </summary>
        static Delegate GetGetzInCradleHandler () {
            if (cb_getzInCradle == null)
                cb_getzInCradle = JNINativeWrapper.CreateDelegate (new _JniMarshal_PP_L (n_GetzInCradle));
            return cb_getzInCradle;
        }

        /// <summary>
        /// Forwards to GetzInCradle. Like the other state members it travels as a string.
        /// </summary>
        static IntPtr n_GetzInCradle (IntPtr jnienv, IntPtr native__this) {
            var __this = global::Java.Lang.Object.GetObject<ZebraBeacon> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return JNIEnv.NewString (__this.GetzInCradle ());
        }

        [Register ("getzInCradle", "()Ljava/lang/String;", "GetGetzInCradleHandler")]
        public virtual unsafe string GetzInCradle () {
            const string __id = "getzInCradle.()Ljava/lang/String;";
            try {
                var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
                return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
            } finally {
            }
        }

        /// <summary>
        /// Connector for getzInMotion.
        /// </summary>
        static Delegate GetGetzInMotionHandler () {
            if (cb_getzInMotion == null)
                cb_getzInMotion = JNINativeWrapper.CreateDelegate (new _JniMarshal_PP_L (n_GetzInMotion));
            return cb_getzInMotion;
        }

        /// <summary>
        /// Forwards to GetzInMotion and returns a new Java string local reference.
        /// </summary>
        static IntPtr n_GetzInMotion (IntPtr jnienv, IntPtr native__this) {
            var __this = global::Java.Lang.Object.GetObject<ZebraBeacon> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return JNIEnv.NewString (__this.GetzInMotion ());
        }

        [Register ("getzInMotion", "()Ljava/lang/String;", "GetGetzInMotionHandler")]
        public virtual unsafe string GetzInMotion () {
            const string __id = "getzInMotion.()Ljava/lang/String;";
            try {
                var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
                return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
            } finally {
            }
        }

        /// <summary>
        /// Connector for getzModelNumber.
        /// </summary>
        static Delegate GetGetzModelNumberHandler () {
            if (cb_getzModelNumber == null)
                cb_getzModelNumber = JNINativeWrapper.CreateDelegate (new _JniMarshal_PP_L (n_GetzModelNumber));
            return cb_getzModelNumber;
        }

        /// <summary>
        /// Forwards Java's getzModelNumber call to the virtual managed method.
        /// </summary>
        static IntPtr n_GetzModelNumber (IntPtr jnienv, IntPtr native__this) {
            var __this = global::Java.Lang.Object.GetObject<ZebraBeacon> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return JNIEnv.NewString (__this.GetzModelNumber ());
        }

        [Register ("getzModelNumber", "()Ljava/lang/String;", "GetGetzModelNumberHandler")]
        public virtual unsafe string GetzModelNumber () {
            const string __id = "getzModelNumber.()Ljava/lang/String;";
            try {
                var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
                return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
            } finally {
            }
        }

        /// <summary>
        /// Connector for getzProductReleaseName.
        /// </summary>
        static Delegate GetGetzProductReleaseNameHandler () {
            if (cb_getzProductReleaseName == null)
                cb_getzProductReleaseName = JNINativeWrapper.CreateDelegate (new _JniMarshal_PP_L (n_GetzProductReleaseName));
            return cb_getzProductReleaseName;
        }

        /// <summary>
        /// Forwards to GetzProductReleaseName and wraps the result with NewString.
        /// </summary>
        static IntPtr n_GetzProductReleaseName (IntPtr jnienv, IntPtr native__this) {
            var __this = global::Java.Lang.Object.GetObject<ZebraBeacon> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return JNIEnv.NewString (__this.GetzProductReleaseName ());
        }

        [Register ("getzProductReleaseName", "()Ljava/lang/String;", "GetGetzProductReleaseNameHandler")]
        public virtual unsafe string GetzProductReleaseName () {
            const string __id = "getzProductReleaseName.()Ljava/lang/String;";
            try {
                var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
                return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
            } finally {
            }
        }

        /// <summary>
        /// Connector for getzRSSIPowerReference.
        /// </summary>
        static Delegate GetGetzRSSIPowerReferenceHandler () {
            if (cb_getzRSSIPowerReference == null)
                cb_getzRSSIPowerReference = JNINativeWrapper.CreateDelegate (new _JniMarshal_PP_L (n_GetzRSSIPowerReference));
            return cb_getzRSSIPowerReference;
        }

        /// <summary>
        /// Forwards to GetzRSSIPowerReference. The value is text, so no numeric range is checked on
        /// either side.
        /// </summary>
        static IntPtr n_GetzRSSIPowerReference (IntPtr jnienv, IntPtr native__this) {
            var __this = global::Java.Lang.Object.GetObject<ZebraBeacon> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return JNIEnv.NewString (__this.GetzRSSIPowerReference ());
        }

        [Register ("getzRSSIPowerReference", "()Ljava/lang/String;", "GetGetzRSSIPowerReferenceHandler")]
        public virtual unsafe string GetzRSSIPowerReference () {
            const string __id = "getzRSSIPowerReference.()Ljava/lang/String;";
            try {
                var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
                return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
            } finally {
            }
        }

        /// <summary>
        /// Connector for getzReserved.
        /// </summary>
        static Delegate GetGetzReservedHandler () {
            if (cb_getzReserved == null)
                cb_getzReserved = JNINativeWrapper.CreateDelegate (new _JniMarshal_PP_L (n_GetzReserved));
            return cb_getzReserved;
        }

        /// <summary>
        /// Forwards to GetzReserved and hands back a fresh string reference.
        /// </summary>
        static IntPtr n_GetzReserved (IntPtr jnienv, IntPtr native__this) {
            var __this = global::Java.Lang.Object.GetObject<ZebraBeacon> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return JNIEnv.NewString (__this.GetzReserved ());
        }

        [Register ("getzReserved", "()Ljava/lang/String;", "GetGetzReservedHandler")]
        public virtual unsafe string GetzReserved () {
            const string __id = "getzReserved.()Ljava/lang/String;";
            try {
                var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
                return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
            } finally {
            }
        }

        /// <summary>
        /// Connector for getzScannerBeaconCode. It has its own id and field, separate from
        /// getzBeaconCode.
        /// </summary>
        static Delegate GetGetzScannerBeaconCodeHandler () {
            if (cb_getzScannerBeaconCode == null)
                cb_getzScannerBeaconCode = JNINativeWrapper.CreateDelegate (new _JniMarshal_PP_L (n_GetzScannerBeaconCode));
            return cb_getzScannerBeaconCode;
        }

        /// <summary>
        /// Forwards to GetzScannerBeaconCode, which is a different Java method from GetzBeaconCode.
        /// </summary>
        static IntPtr n_GetzScannerBeaconCode (IntPtr jnienv, IntPtr native__this) {
            var __this = global::Java.Lang.Object.GetObject<ZebraBeacon> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return JNIEnv.NewString (__this.GetzScannerBeaconCode ());
        }

        [Register ("getzScannerBeaconCode", "()Ljava/lang/String;", "GetGetzScannerBeaconCodeHandler")]
        public virtual unsafe string GetzScannerBeaconCode () {
            const string __id = "getzScannerBeaconCode.()Ljava/lang/String;";
            try {
                var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
                return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
            } finally {
            }
        }

        /// <summary>
        /// Connector for getzSerialNumber.
        /// </summary>
        static Delegate GetGetzSerialNumberHandler () {
            if (cb_getzSerialNumber == null)
                cb_getzSerialNumber = JNINativeWrapper.CreateDelegate (new _JniMarshal_PP_L (n_GetzSerialNumber));
            return cb_getzSerialNumber;
        }

        /// <summary>
        /// Forwards to GetzSerialNumber and returns a new Java string local reference.
        /// </summary>
        static IntPtr n_GetzSerialNumber (IntPtr jnienv, IntPtr native__this) {
            var __this = global::Java.Lang.Object.GetObject<ZebraBeacon> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return JNIEnv.NewString (__this.GetzSerialNumber ());
        }

        [Register ("getzSerialNumber", "()Ljava/lang/String;", "GetGetzSerialNumberHandler")]
        public virtual unsafe string GetzSerialNumber () {
            const string __id = "getzSerialNumber.()Ljava/lang/String;";
            try {
                var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
                return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
            } finally {
            }
        }

        /// <summary>
        /// Connector for getzVirtualTetherAlarm, the last of the sixteen string getters.
        /// </summary>
        static Delegate GetGetzVirtualTetherAlarmHandler () {
            if (cb_getzVirtualTetherAlarm == null)
                cb_getzVirtualTetherAlarm = JNINativeWrapper.CreateDelegate (new _JniMarshal_PP_L (n_GetzVirtualTetherAlarm));
            return cb_getzVirtualTetherAlarm;
        }

        /// <summary>
        /// Forwards to GetzVirtualTetherAlarm and wraps the result for Java.
        /// </summary>
        static IntPtr n_GetzVirtualTetherAlarm (IntPtr jnienv, IntPtr native__this) {
            var __this = global::Java.Lang.Object.GetObject<ZebraBeacon> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return JNIEnv.NewString (__this.GetzVirtualTetherAlarm ());
        }

        [Register ("getzVirtualTetherAlarm", "()Ljava/lang/String;", "GetGetzVirtualTetherAlarmHandler")]
        public virtual unsafe string GetzVirtualTetherAlarm () {
            const string __id = "getzVirtualTetherAlarm.()Ljava/lang/String;";
            try {
                var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
                return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
            } finally {
            }
        }

        /// <summary>
        /// Connector for the first z-prefixed string setter. This handler, n_ method and public
        /// method pattern repeats for all sixteen setters below.
        /// </summary>
        static Delegate GetSetzBatteryChargeStatus_Ljava_lang_String_Handler () {
            if (cb_setzBatteryChargeStatus_Ljava_lang_String_ == null)
                cb_setzBatteryChargeStatus_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate (new _JniMarshal_PPL_V (n_SetzBatteryChargeStatus_Ljava_lang_String_));
            return cb_setzBatteryChargeStatus_Ljava_lang_String_;
        }

        /// <summary>
        /// Java passes the new value as a borrowed string reference. GetString with DoNotTransfer
        /// copies it without deleting the reference, which belongs to Java's calling frame.
        /// </summary>
        static void n_SetzBatteryChargeStatus_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_zBatteryChargeStatus) {
            var __this = global::Java.Lang.Object.GetObject<ZebraBeacon> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            var zBatteryChargeStatus = JNIEnv.GetString (native_zBatteryChargeStatus, JniHandleOwnership.DoNotTransfer);
            __this.SetzBatteryChargeStatus (zBatteryChargeStatus);
        }

        [Register ("setzBatteryChargeStatus", "(Ljava/lang/String;)V", "GetSetzBatteryChargeStatus_Ljava_lang_String_Handler")]
        public virtual unsafe void SetzBatteryChargeStatus (string zBatteryChargeStatus) {
            const string __id = "setzBatteryChargeStatus.(Ljava/lang/String;)V";
            // NewString creates a local reference that this method owns. It is made before the try
            // block so the finally clause always has a value to delete.
            IntPtr native_zBatteryChargeStatus = JNIEnv.NewString (zBatteryChargeStatus);
            try {
                JniArgumentValue* __args = stackalloc JniArgumentValue [1];
                // The single slot carries the string reference, matching "(Ljava/lang/String;)V":
                // one String argument and a void result.
                __args [0] = new JniArgumentValue (native_zBatteryChargeStatus);
                _members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
            } finally {
                // Deleted in finally so the reference is freed even when the Java call throws.
                // Without this, many setter calls inside one native frame would keep growing its
                // local reference table.
                JNIEnv.DeleteLocalRef (native_zBatteryChargeStatus);
            }
        }

        /// <summary>
        /// Connector for setzBatteryPercentage.
        /// </summary>
        static Delegate GetSetzBatteryPercentage_Ljava_lang_String_Handler () {
            if (cb_setzBatteryPercentage_Ljava_lang_String_ == null)
                cb_setzBatteryPercentage_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate (new _JniMarshal_PPL_V (n_SetzBatteryPercentage_Ljava_lang_String_));
            return cb_setzBatteryPercentage_Ljava_lang_String_;
        }

        /// <summary>
        /// Copies Java's borrowed argument into a managed string and passes it to the virtual
        /// SetzBatteryPercentage.
        /// </summary>
        static void n_SetzBatteryPercentage_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_zBatteryPercentage) {
            var __this = global::Java.Lang.Object.GetObject<ZebraBeacon> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            var zBatteryPercentage = JNIEnv.GetString (native_zBatteryPercentage, JniHandleOwnership.DoNotTransfer);
            __this.SetzBatteryPercentage (zBatteryPercentage);
        }

        [Register ("setzBatteryPercentage", "(Ljava/lang/String;)V", "GetSetzBatteryPercentage_Ljava_lang_String_Handler")]
        public virtual unsafe void SetzBatteryPercentage (string zBatteryPercentage) {
            const string __id = "setzBatteryPercentage.(Ljava/lang/String;)V";
            IntPtr native_zBatteryPercentage = JNIEnv.NewString (zBatteryPercentage);
            try {
                JniArgumentValue* __args = stackalloc JniArgumentValue [1];
                __args [0] = new JniArgumentValue (native_zBatteryPercentage);
                _members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
            } finally {
                // Frees the local string reference created for this call.
                JNIEnv.DeleteLocalRef (native_zBatteryPercentage);
            }
        }

        /// <summary>
        /// Connector for setzBeaconCode.
        /// </summary>
        static Delegate GetSetzBeaconCode_Ljava_lang_String_Handler () {
            if (cb_setzBeaconCode_Ljava_lang_String_ == null)
                cb_setzBeaconCode_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate (new _JniMarshal_PPL_V (n_SetzBeaconCode_Ljava_lang_String_));
            return cb_setzBeaconCode_Ljava_lang_String_;
        }

        /// <summary>
        /// Java-to-managed path for setzBeaconCode; the argument reference stays owned by Java.
        /// </summary>
        static void n_SetzBeaconCode_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_zBeaconCode) {
            var __this = global::Java.Lang.Object.GetObject<ZebraBeacon> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            var zBeaconCode = JNIEnv.GetString (native_zBeaconCode, JniHandleOwnership.DoNotTransfer);
            __this.SetzBeaconCode (zBeaconCode);
        }

        [Register ("setzBeaconCode", "(Ljava/lang/String;)V", "GetSetzBeaconCode_Ljava_lang_String_Handler")]
        public virtual unsafe void SetzBeaconCode (string zBeaconCode) {
            const string __id = "setzBeaconCode.(Ljava/lang/String;)V";
            IntPtr native_zBeaconCode = JNIEnv.NewString (zBeaconCode);
            try {
                JniArgumentValue* __args = stackalloc JniArgumentValue [1];
                __args [0] = new JniArgumentValue (native_zBeaconCode);
                _members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
            } finally {
                // Releases the temporary Java string on both the normal and the exception path.
                JNIEnv.DeleteLocalRef (native_zBeaconCode);
            }
        }

        /// <summary>
        /// Connector for setzCompanyId.
        /// </summary>
        static Delegate GetSetzCompanyId_Ljava_lang_String_Handler () {
            if (cb_setzCompanyId_Ljava_lang_String_ == null)
                cb_setzCompanyId_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate (new _JniMarshal_PPL_V (n_SetzCompanyId_Ljava_lang_String_));
            return cb_setzCompanyId_Ljava_lang_String_;
        }

        /// <summary>
        /// Copies the borrowed company id argument and calls the virtual setter, so an override
        /// sees it.
        /// </summary>
        static void n_SetzCompanyId_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_zCompanyId) {
            var __this = global::Java.Lang.Object.GetObject<ZebraBeacon> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            var zCompanyId = JNIEnv.GetString (native_zCompanyId, JniHandleOwnership.DoNotTransfer);
            __this.SetzCompanyId (zCompanyId);
        }

        [Register ("setzCompanyId", "(Ljava/lang/String;)V", "GetSetzCompanyId_Ljava_lang_String_Handler")]
        public virtual unsafe void SetzCompanyId (string zCompanyId) {
            const string __id = "setzCompanyId.(Ljava/lang/String;)V";
            IntPtr native_zCompanyId = JNIEnv.NewString (zCompanyId);
            try {
                JniArgumentValue* __args = stackalloc JniArgumentValue [1];
                __args [0] = new JniArgumentValue (native_zCompanyId);
                _members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
            } finally {
                // Frees this call's local reference.
                JNIEnv.DeleteLocalRef (native_zCompanyId);
            }
        }

        /// <summary>
        /// Connector for setzConfigFileName.
        /// </summary>
        static Delegate GetSetzConfigFileName_Ljava_lang_String_Handler () {
            if (cb_setzConfigFileName_Ljava_lang_String_ == null)
                cb_setzConfigFileName_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate (new _JniMarshal_PPL_V (n_SetzConfigFileName_Ljava_lang_String_));
            return cb_setzConfigFileName_Ljava_lang_String_;
        }

        /// <summary>
        /// Forwards Java's setzConfigFileName call, copying the argument with DoNotTransfer.
        /// </summary>
        static void n_SetzConfigFileName_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_zConfigFileName) {
            var __this = global::Java.Lang.Object.GetObject<ZebraBeacon> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            var zConfigFileName = JNIEnv.GetString (native_zConfigFileName, JniHandleOwnership.DoNotTransfer);
            __this.SetzConfigFileName (zConfigFileName);
        }

        [Register ("setzConfigFileName", "(Ljava/lang/String;)V", "GetSetzConfigFileName_Ljava_lang_String_Handler")]
        public virtual unsafe void SetzConfigFileName (string zConfigFileName) {
            const string __id = "setzConfigFileName.(Ljava/lang/String;)V";
            IntPtr native_zConfigFileName = JNIEnv.NewString (zConfigFileName);
            try {
                JniArgumentValue* __args = stackalloc JniArgumentValue [1];
                __args [0] = new JniArgumentValue (native_zConfigFileName);
                _members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
            } finally {
                // Releases the temporary string reference once the Java call is done.
                JNIEnv.DeleteLocalRef (native_zConfigFileName);
            }
        }

        /// <summary>
        /// Connector for setzConnected.
        /// </summary>
        static Delegate GetSetzConnected_Ljava_lang_String_Handler () {
            if (cb_setzConnected_Ljava_lang_String_ == null)
                cb_setzConnected_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate (new _JniMarshal_PPL_V (n_SetzConnected_Ljava_lang_String_));
            return cb_setzConnected_Ljava_lang_String_;
        }

        /// <summary>
        /// Forwards Java's setzConnected call to the virtual managed method.
        /// </summary>
        static void n_SetzConnected_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_zConnected) {
            var __this = global::Java.Lang.Object.GetObject<ZebraBeacon> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            var zConnected = JNIEnv.GetString (native_zConnected, JniHandleOwnership.DoNotTransfer);
            __this.SetzConnected (zConnected);
        }

        [Register ("setzConnected", "(Ljava/lang/String;)V", "GetSetzConnected_Ljava_lang_String_Handler")]
        public virtual unsafe void SetzConnected (string zConnected) {
            const string __id = "setzConnected.(Ljava/lang/String;)V";
            IntPtr native_zConnected = JNIEnv.NewString (zConnected);
            try {
                JniArgumentValue* __args = stackalloc JniArgumentValue [1];
                __args [0] = new JniArgumentValue (native_zConnected);
                _members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
            } finally {
                // Frees the local reference even if the Java setter throws.
                JNIEnv.DeleteLocalRef (native_zConnected);
            }
        }

        /// <summary>
        /// Connector for setzDateOfManufacture.
        /// </summary>
        static Delegate GetSetzDateOfManufacture_Ljava_lang_String_Handler () {
            if (cb_setzDateOfManufacture_Ljava_lang_String_ == null)
                cb_setzDateOfManufacture_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate (new _JniMarshal_PPL_V (n_SetzDateOfManufacture_Ljava_lang_String_));
            return cb_setzDateOfManufacture_Ljava_lang_String_;
        }

        /// <summary>
        /// Copies the date string from Java and forwards it to the virtual setter.
        /// </summary>
        static void n_SetzDateOfManufacture_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_zDateOfManufacture) {
            var __this = global::Java.Lang.Object.GetObject<ZebraBeacon> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            var zDateOfManufacture = JNIEnv.GetString (native_zDateOfManufacture, JniHandleOwnership.DoNotTransfer);
            __this.SetzDateOfManufacture (zDateOfManufacture);
        }

        [Register ("setzDateOfManufacture", "(Ljava/lang/String;)V", "GetSetzDateOfManufacture_Ljava_lang_String_Handler")]
        public virtual unsafe void SetzDateOfManufacture (string zDateOfManufacture) {
            const string __id = "setzDateOfManufacture.(Ljava/lang/String;)V";
            IntPtr native_zDateOfManufacture = JNIEnv.NewString (zDateOfManufacture);
            try {
                JniArgumentValue* __args = stackalloc JniArgumentValue [1];
                __args [0] = new JniArgumentValue (native_zDateOfManufacture);
                _members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
            } finally {
                // Releases this call's local string reference.
                JNIEnv.DeleteLocalRef (native_zDateOfManufacture);
            }
        }

        /// <summary>
        /// Connector for setzInCradle.
        /// </summary>
        static Delegate GetSetzInCradle_Ljava_lang_String_Handler () {
            if (cb_setzInCradle_Ljava_lang_String_ == null)
                cb_setzInCradle_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate (new _JniMarshal_PPL_V (n_SetzInCradle_Ljava_lang_String_));
            return cb_setzInCradle_Ljava_lang_String_;
        }

        /// <summary>
        /// Forwards Java's setzInCradle call to the managed setter.
        /// </summary>
        static void n_SetzInCradle_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_zInCradle) {
            var __this = global::Java.Lang.Object.GetObject<ZebraBeacon> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            var zInCradle = JNIEnv.GetString (native_zInCradle, JniHandleOwnership.DoNotTransfer);
            __this.SetzInCradle (zInCradle);
        }

        [Register ("setzInCradle", "(Ljava/lang/String;)V", "GetSetzInCradle_Ljava_lang_String_Handler")]
        public virtual unsafe void SetzInCradle (string zInCradle) {
            const string __id = "setzInCradle.(Ljava/lang/String;)V";
            IntPtr native_zInCradle = JNIEnv.NewString (zInCradle);
            try {
                JniArgumentValue* __args = stackalloc JniArgumentValue [1];
                __args [0] = new JniArgumentValue (native_zInCradle);
                _members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
            } finally {
                // Frees the temporary Java string.
                JNIEnv.DeleteLocalRef (native_zInCradle);
            }
        }

        /// <summary>
        /// Connector for setzInMotion.
        /// </summary>
        static Delegate GetSetzInMotion_Ljava_lang_String_Handler () {
            if (cb_setzInMotion_Ljava_lang_String_ == null)
                cb_setzInMotion_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate (new _JniMarshal_PPL_V (n_SetzInMotion_Ljava_lang_String_));
            return cb_setzInMotion_Ljava_lang_String_;
        }

        /// <summary>
        /// Forwards Java's setzInMotion call, copying the borrowed argument.
        /// </summary>
        static void n_SetzInMotion_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_zInMotion) {
            var __this = global::Java.Lang.Object.GetObject<ZebraBeacon> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            var zInMotion = JNIEnv.GetString (native_zInMotion, JniHandleOwnership.DoNotTransfer);
            __this.SetzInMotion (zInMotion);
        }

        [Register ("setzInMotion", "(Ljava/lang/String;)V", "GetSetzInMotion_Ljava_lang_String_Handler")]
        public virtual unsafe void SetzInMotion (string zInMotion) {
            const string __id = "setzInMotion.(Ljava/lang/String;)V";
            IntPtr native_zInMotion = JNIEnv.NewString (zInMotion);
            try {
                JniArgumentValue* __args = stackalloc JniArgumentValue [1];
                __args [0] = new JniArgumentValue (native_zInMotion);
                _members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
            } finally {
                // Releases the local reference on both the normal and the exception path.
                JNIEnv.DeleteLocalRef (native_zInMotion);
            }
        }

        /// <summary>
        /// Connector for setzModelNumber.
        /// </summary>
        static Delegate GetSetzModelNumber_Ljava_lang_String_Handler () {
            if (cb_setzModelNumber_Ljava_lang_String_ == null)
                cb_setzModelNumber_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate (new _JniMarshal_PPL_V (n_SetzModelNumber_Ljava_lang_String_));
            return cb_setzModelNumber_Ljava_lang_String_;
        }

        /// <summary>
        /// Copies the model number argument and calls the virtual SetzModelNumber.
        /// </summary>
        static void n_SetzModelNumber_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_zModelNumber) {
            var __this = global::Java.Lang.Object.GetObject<ZebraBeacon> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            var zModelNumber = JNIEnv.GetString (native_zModelNumber, JniHandleOwnership.DoNotTransfer);
            __this.SetzModelNumber (zModelNumber);
        }

        [Register ("setzModelNumber", "(Ljava/lang/String;)V", "GetSetzModelNumber_Ljava_lang_String_Handler")]
        public virtual unsafe void SetzModelNumber (string zModelNumber) {
            const string __id = "setzModelNumber.(Ljava/lang/String;)V";
            IntPtr native_zModelNumber = JNIEnv.NewString (zModelNumber);
            try {
                JniArgumentValue* __args = stackalloc JniArgumentValue [1];
                __args [0] = new JniArgumentValue (native_zModelNumber);
                _members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
            } finally {
                // Frees the temporary string reference.
                JNIEnv.DeleteLocalRef (native_zModelNumber);
            }
        }

        /// <summary>
        /// Connector for setzProductReleaseName.
        /// </summary>
        static Delegate GetSetzProductReleaseName_Ljava_lang_String_Handler () {
            if (cb_setzProductReleaseName_Ljava_lang_String_ == null)
                cb_setzProductReleaseName_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate (new _JniMarshal_PPL_V (n_SetzProductReleaseName_Ljava_lang_String_));
            return cb_setzProductReleaseName_Ljava_lang_String_;
        }

        /// <summary>
        /// Forwards Java's setzProductReleaseName call to the managed setter.
        /// </summary>
        static void n_SetzProductReleaseName_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_zProductReleaseName) {
            var __this = global::Java.Lang.Object.GetObject<ZebraBeacon> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            var zProductReleaseName = JNIEnv.GetString (native_zProductReleaseName, JniHandleOwnership.DoNotTransfer);
            __this.SetzProductReleaseName (zProductReleaseName);
        }

        [Register ("setzProductReleaseName", "(Ljava/lang/String;)V", "GetSetzProductReleaseName_Ljava_lang_String_Handler")]
        public virtual unsafe void SetzProductReleaseName (string zProductReleaseName) {
            const string __id = "setzProductReleaseName.(Ljava/lang/String;)V";
            IntPtr native_zProductReleaseName = JNIEnv.NewString (zProductReleaseName);
            try {
                JniArgumentValue* __args = stackalloc JniArgumentValue [1];
                __args [0] = new JniArgumentValue (native_zProductReleaseName);
                _members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
            } finally {
                // Releases this call's local reference.
                JNIEnv.DeleteLocalRef (native_zProductReleaseName);
            }
        }

        /// <summary>
        /// Connector for setzRSSIPowerReference.
        /// </summary>
        static Delegate GetSetzRSSIPowerReference_Ljava_lang_String_Handler () {
            if (cb_setzRSSIPowerReference_Ljava_lang_String_ == null)
                cb_setzRSSIPowerReference_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate (new _JniMarshal_PPL_V (n_SetzRSSIPowerReference_Ljava_lang_String_));
            return cb_setzRSSIPowerReference_Ljava_lang_String_;
        }

        /// <summary>
        /// Forwards the RSSI power reference text from Java to the virtual setter.
        /// </summary>
        static void n_SetzRSSIPowerReference_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_zRSSIPowerReference) {
            var __this = global::Java.Lang.Object.GetObject<ZebraBeacon> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            var zRSSIPowerReference = JNIEnv.GetString (native_zRSSIPowerReference, JniHandleOwnership.DoNotTransfer);
            __this.SetzRSSIPowerReference (zRSSIPowerReference);
        }

        [Register ("setzRSSIPowerReference", "(Ljava/lang/String;)V", "GetSetzRSSIPowerReference_Ljava_lang_String_Handler")]
        public virtual unsafe void SetzRSSIPowerReference (string zRSSIPowerReference) {
            const string __id = "setzRSSIPowerReference.(Ljava/lang/String;)V";
            IntPtr native_zRSSIPowerReference = JNIEnv.NewString (zRSSIPowerReference);
            try {
                JniArgumentValue* __args = stackalloc JniArgumentValue [1];
                __args [0] = new JniArgumentValue (native_zRSSIPowerReference);
                _members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
            } finally {
                // Frees the temporary Java string even when the call fails.
                JNIEnv.DeleteLocalRef (native_zRSSIPowerReference);
            }
        }

        /// <summary>
        /// Connector for setzReserved.
        /// </summary>
        static Delegate GetSetzReserved_Ljava_lang_String_Handler () {
            if (cb_setzReserved_Ljava_lang_String_ == null)
                cb_setzReserved_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate (new _JniMarshal_PPL_V (n_SetzReserved_Ljava_lang_String_));
            return cb_setzReserved_Ljava_lang_String_;
        }

        /// <summary>
        /// Forwards Java's setzReserved call, copying the argument with DoNotTransfer.
        /// </summary>
        static void n_SetzReserved_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_zReserved) {
            var __this = global::Java.Lang.Object.GetObject<ZebraBeacon> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            var zReserved = JNIEnv.GetString (native_zReserved, JniHandleOwnership.DoNotTransfer);
            __this.SetzReserved (zReserved);
        }

        [Register ("setzReserved", "(Ljava/lang/String;)V", "GetSetzReserved_Ljava_lang_String_Handler")]
        public virtual unsafe void SetzReserved (string zReserved) {
            const string __id = "setzReserved.(Ljava/lang/String;)V";
            IntPtr native_zReserved = JNIEnv.NewString (zReserved);
            try {
                JniArgumentValue* __args = stackalloc JniArgumentValue [1];
                __args [0] = new JniArgumentValue (native_zReserved);
                _members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
            } finally {
                // Releases the local reference created above.
                JNIEnv.DeleteLocalRef (native_zReserved);
            }
        }

        /// <summary>
        /// Connector for setzScannerBeaconCode, which is separate from setzBeaconCode.
        /// </summary>
        static Delegate GetSetzScannerBeaconCode_Ljava_lang_String_Handler () {
            if (cb_setzScannerBeaconCode_Ljava_lang_String_ == null)
                cb_setzScannerBeaconCode_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate (new _JniMarshal_PPL_V (n_SetzScannerBeaconCode_Ljava_lang_String_));
            return cb_setzScannerBeaconCode_Ljava_lang_String_;
        }

        /// <summary>
        /// Copies the scanner beacon code and calls the virtual setter.
        /// </summary>
        static void n_SetzScannerBeaconCode_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_zScannerBeaconCode) {
            var __this = global::Java.Lang.Object.GetObject<ZebraBeacon> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            var zScannerBeaconCode = JNIEnv.GetString (native_zScannerBeaconCode, JniHandleOwnership.DoNotTransfer);
            __this.SetzScannerBeaconCode (zScannerBeaconCode);
        }

        [Register ("setzScannerBeaconCode", "(Ljava/lang/String;)V", "GetSetzScannerBeaconCode_Ljava_lang_String_Handler")]
        public virtual unsafe void SetzScannerBeaconCode (string zScannerBeaconCode) {
            const string __id = "setzScannerBeaconCode.(Ljava/lang/String;)V";
            IntPtr native_zScannerBeaconCode = JNIEnv.NewString (zScannerBeaconCode);
            try {
                JniArgumentValue* __args = stackalloc JniArgumentValue [1];
                __args [0] = new JniArgumentValue (native_zScannerBeaconCode);
                _members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
            } finally {
                // Frees this call's local string reference.
                JNIEnv.DeleteLocalRef (native_zScannerBeaconCode);
            }
        }

        /// <summary>
        /// Connector for setzSerialNumber.
        /// </summary>
        static Delegate GetSetzSerialNumber_Ljava_lang_String_Handler () {
            if (cb_setzSerialNumber_Ljava_lang_String_ == null)
                cb_setzSerialNumber_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate (new _JniMarshal_PPL_V (n_SetzSerialNumber_Ljava_lang_String_));
            return cb_setzSerialNumber_Ljava_lang_String_;
        }

        /// <summary>
        /// Forwards Java's setzSerialNumber call to the managed setter.
        /// </summary>
        static void n_SetzSerialNumber_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_zSerialNumber) {
            var __this = global::Java.Lang.Object.GetObject<ZebraBeacon> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            var zSerialNumber = JNIEnv.GetString (native_zSerialNumber, JniHandleOwnership.DoNotTransfer);
            __this.SetzSerialNumber (zSerialNumber);
        }

        [Register ("setzSerialNumber", "(Ljava/lang/String;)V", "GetSetzSerialNumber_Ljava_lang_String_Handler")]
        public virtual unsafe void SetzSerialNumber (string zSerialNumber) {
            const string __id = "setzSerialNumber.(Ljava/lang/String;)V";
            IntPtr native_zSerialNumber = JNIEnv.NewString (zSerialNumber);
            try {
                JniArgumentValue* __args = stackalloc JniArgumentValue [1];
                __args [0] = new JniArgumentValue (native_zSerialNumber);
                _members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
            } finally {
                // Releases the temporary Java string.
                JNIEnv.DeleteLocalRef (native_zSerialNumber);
            }
        }

        /// <summary>
        /// Connector for setzVirtualTetherAlarm, the last of the sixteen string setters.
        /// </summary>
        static Delegate GetSetzVirtualTetherAlarm_Ljava_lang_String_Handler () {
            if (cb_setzVirtualTetherAlarm_Ljava_lang_String_ == null)
                cb_setzVirtualTetherAlarm_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate (new _JniMarshal_PPL_V (n_SetzVirtualTetherAlarm_Ljava_lang_String_));
            return cb_setzVirtualTetherAlarm_Ljava_lang_String_;
        }

        /// <summary>
        /// Copies the borrowed alarm argument and forwards it to the virtual setter, so an override
        /// sees the value.
        /// </summary>
        static void n_SetzVirtualTetherAlarm_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_zVirtualTetherAlarm) {
            var __this = global::Java.Lang.Object.GetObject<ZebraBeacon> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            var zVirtualTetherAlarm = JNIEnv.GetString (native_zVirtualTetherAlarm, JniHandleOwnership.DoNotTransfer);
            __this.SetzVirtualTetherAlarm (zVirtualTetherAlarm);
        }

        [Register ("setzVirtualTetherAlarm", "(Ljava/lang/String;)V", "GetSetzVirtualTetherAlarm_Ljava_lang_String_Handler")]
        public virtual unsafe void SetzVirtualTetherAlarm (string zVirtualTetherAlarm) {
            const string __id = "setzVirtualTetherAlarm.(Ljava/lang/String;)V";
            IntPtr native_zVirtualTetherAlarm = JNIEnv.NewString (zVirtualTetherAlarm);
            try {
                JniArgumentValue* __args = stackalloc JniArgumentValue [1];
                __args [0] = new JniArgumentValue (native_zVirtualTetherAlarm);
                _members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
            } finally {
                // Deletes the local reference in finally, so even a throwing Java setter leaves no
                // reference behind in the current frame.
                JNIEnv.DeleteLocalRef (native_zVirtualTetherAlarm);
            }
        }
    }
}
