/*
 * Exposes a Java beacon-handling class to C# by forwarding each member across JNI to the Java
 * object that backs the managed peer. Static properties read and write the Java class's static
 * fields, and the instance methods pack their arguments into JNI values and invoke the matching
 * Java method by its signature string. Each virtual method also has a static handler and an n_
 * callback. Through these, Java calls into a managed subclass override. They turn raw JNI handles
 * into managed objects and pass the result back. All field and method lookups share one cached
 * member table, and every local reference created on the way out is freed in a finally block.
 */
#nullable enable

using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using Android.Content;
using Android.Runtime;
using Com.Zebra.Scannercontrol.Beacon.Entities;
using Java.Interop;

namespace Com.Zebra.Scannercontrol.Beacon;

[Register ("com/zebra/scannercontrol/beacon/BeaconManager", DoNotGenerateAcw = true)]
public partial class BeaconManager : global::Java.Lang.Object {
    /// <summary>
    /// Single lookup table for the Java class named in the Register attribute; it caches the class
    /// reference plus the field and method IDs resolved from the encoded "name.signature" strings
    /// used below, so each ID is looked up only once and then reused by every call. The managed
    /// type passed here is what the member table treats as the declaring type when it decides how
    /// to dispatch instance calls.
    /// </summary>
    static readonly JniPeerMembers _members = new XAPeerMembers ("com/zebra/scannercontrol/beacon/BeaconManager", typeof (BeaconManager));

    /// <summary>
    /// One cached delegate per overridable Java method. Each stays null until the runtime asks for
    /// it through the matching Get...Handler method, then is built once and reused, so a
    /// Java-to-managed callback never allocates a new delegate after the first time.
    /// </summary>
    static Delegate? cb_compareBeacon_Lcom_zebra_scannercontrol_beacon_entities_ZebraBeacon_Lcom_zebra_scannercontrol_beacon_entities_ZebraBeacon_;
    static Delegate? cb_filter_Lcom_zebra_scannercontrol_beacon_entities_ZebraBeacon_;
    static Delegate? cb_filterByBatteryChargeStatus_Lcom_zebra_scannercontrol_beacon_entities_ZebraBeacon_Ljava_lang_String_;
    static Delegate? cb_filterByBatteryPercentage_Lcom_zebra_scannercontrol_beacon_entities_ZebraBeacon_Ljava_util_HashMap_;
    static Delegate? cb_filterByConfigFileName_Lcom_zebra_scannercontrol_beacon_entities_ZebraBeacon_Ljava_lang_String_;
    static Delegate? cb_filterByDateOfManufacture_Lcom_zebra_scannercontrol_beacon_entities_ZebraBeacon_Ljava_util_HashMap_;
    static Delegate? cb_filterByInCradle_Lcom_zebra_scannercontrol_beacon_entities_ZebraBeacon_Ljava_lang_String_;
    static Delegate? cb_filterByInMotion_Lcom_zebra_scannercontrol_beacon_entities_ZebraBeacon_Ljava_lang_String_;
    static Delegate? cb_filterByIsConnected_Lcom_zebra_scannercontrol_beacon_entities_ZebraBeacon_Ljava_lang_String_;
    static Delegate? cb_filterByModelNo_Lcom_zebra_scannercontrol_beacon_entities_ZebraBeacon_Ljava_lang_String_;
    static Delegate? cb_filterByProductReleaseName_Lcom_zebra_scannercontrol_beacon_entities_ZebraBeacon_Ljava_lang_String_;
    static Delegate? cb_filterByRSSIPowerReference_Lcom_zebra_scannercontrol_beacon_entities_ZebraBeacon_Ljava_lang_String_;
    static Delegate? cb_filterBySerialNo_Lcom_zebra_scannercontrol_beacon_entities_ZebraBeacon_Ljava_lang_String_;
    static Delegate? cb_filterByVirtualTetherAlarm_Lcom_zebra_scannercontrol_beacon_entities_ZebraBeacon_Ljava_lang_String_;
    /// <summary>
    /// Backs the callback for getByteBinaryString, whose Java signature takes a single byte and
    /// returns a String array; the marshaller type name reflects those pointer, byte and
    /// object-return slots.
    /// </summary>
    static Delegate? cb_getByteBinaryString_B;
    /// <summary>
    /// The five mapZ... slots and processBeaconData below all take a Java byte array. The mapZ...
    /// slots return an object, while processBeaconData returns void, which is why it uses a
    /// different marshaller type.
    /// </summary>
    static Delegate? cb_mapZConfigFileName_arrayB;
    static Delegate? cb_mapZManufactureDate_arrayB;
    static Delegate? cb_mapZModelNo_arrayB;
    static Delegate? cb_mapZProductReleaseName_arrayB;
    static Delegate? cb_mapZSerialNo_arrayB;
    static Delegate? cb_processBeaconData_arrayB;

    /// <summary>
    /// Static Java field of type java.util.ArrayList, surfaced as a non-generic IList. The getter
    /// and setter both go through JNI on every access, and nothing is cached in managed code.
    /// </summary>
    [Register ("beaconList")]
    public static IList? BeaconList {
        get {
            // GetObjectValue hands back a local reference to whatever list the Java field holds
            // right now; a null field yields a zero handle.
            var field = _members.StaticFields.GetObjectValue ("beaconList.Ljava/util/ArrayList;");
            // TransferLocalRef gives the local reference to the list wrapper, which becomes
            // responsible for releasing it, so the getter must not delete it itself.
            return JavaList.FromJniHandle (field.Handle, JniHandleOwnership.TransferLocalRef);
        }
        set {
            // Converts the managed list into a local JNI reference. A null value becomes a zero
            // handle, and the Java field is then set to null.
            IntPtr native_value = JavaList.ToLocalJniHandle (value);
            try {
                // The Invalid reference type wraps the raw handle without claiming ownership, so
                // SetValue will not free it; the finally block below is what releases it.
                _members.StaticFields.SetValue ("beaconList.Ljava/util/ArrayList;", new JniObjectReference (native_value, JniObjectReferenceType.Invalid));
            } finally {
                // Runs even if SetValue throws, so a failed write never leaves a local reference
                // behind in the JNI frame.
                JNIEnv.DeleteLocalRef (native_value);
            }
        }
    }

    /// <summary>
    /// The eight BEACON_FILTER_... properties and ZEBRA_BEACON_CODE all wrap static Java String
    /// fields with the same read/write pattern. Their values live only on the Java side and are
    /// fetched again on every access, so two reads can return different managed string instances.
    /// </summary>
    [Register ("BEACON_FILTER_ALL")]
    public static string? BeaconFilterAll {
        get {
            // Returns a local reference to the Java string, or a zero handle if the field is null,
            // in which case GetString yields null.
            var field = _members.StaticFields.GetObjectValue ("BEACON_FILTER_ALL.Ljava/lang/String;");
            // GetString copies the Java characters into a managed string and, under
            // TransferLocalRef, deletes the local reference once the copy is done.
            return JNIEnv.GetString (field.Handle, JniHandleOwnership.TransferLocalRef);
        }
        set {
            // NewString allocates a fresh Java string as a local reference; the field then points
            // at that Java object, not at the managed string.
            IntPtr native_value = JNIEnv.NewString (value);
            try {
                // Same non-owning wrap as the list setter: the reference type is Invalid so the
                // field store does not consume the local reference.
                _members.StaticFields.SetValue ("BEACON_FILTER_ALL.Ljava/lang/String;", new JniObjectReference (native_value, JniObjectReferenceType.Invalid));
            } finally {
                // Frees the temporary local reference; the static field keeps the Java string
                // alive on its own after the store.
                JNIEnv.DeleteLocalRef (native_value);
            }
        }
    }

    /// <summary>
    /// Wraps the Java static field BEACON_FILTER_EQUALS with the same copy-on-read and
    /// new-string-on-write behaviour as BeaconFilterAll.
    /// </summary>
    [Register ("BEACON_FILTER_EQUALS")]
    public static string? BeaconFilterEquals {
        get {
            var field = _members.StaticFields.GetObjectValue ("BEACON_FILTER_EQUALS.Ljava/lang/String;");
            return JNIEnv.GetString (field.Handle, JniHandleOwnership.TransferLocalRef);
        }
        set {
            IntPtr native_value = JNIEnv.NewString (value);
            try {
                _members.StaticFields.SetValue ("BEACON_FILTER_EQUALS.Ljava/lang/String;", new JniObjectReference (native_value, JniObjectReferenceType.Invalid));
            } finally {
                JNIEnv.DeleteLocalRef (native_value);
            }
        }
    }

    /// <summary>
    /// Wraps BEACON_FILTER_FROM. Writing it replaces the value for every Java caller that reads the
    /// field afterwards, not just for this process's managed code.
    /// </summary>
    [Register ("BEACON_FILTER_FROM")]
    public static string? BeaconFilterFrom {
        get {
            var field = _members.StaticFields.GetObjectValue ("BEACON_FILTER_FROM.Ljava/lang/String;");
            return JNIEnv.GetString (field.Handle, JniHandleOwnership.TransferLocalRef);
        }
        set {
            IntPtr native_value = JNIEnv.NewString (value);
            try {
                _members.StaticFields.SetValue ("BEACON_FILTER_FROM.Ljava/lang/String;", new JniObjectReference (native_value, JniObjectReferenceType.Invalid));
            } finally {
                JNIEnv.DeleteLocalRef (native_value);
            }
        }
    }

    /// <summary>
    /// Wraps BEACON_FILTER_NO; the field descriptor in the encoded name must match the Java type
    /// exactly or the field lookup fails at first use.
    /// </summary>
    [Register ("BEACON_FILTER_NO")]
    public static string? BeaconFilterNo {
        get {
            var field = _members.StaticFields.GetObjectValue ("BEACON_FILTER_NO.Ljava/lang/String;");
            return JNIEnv.GetString (field.Handle, JniHandleOwnership.TransferLocalRef);
        }
        set {
            IntPtr native_value = JNIEnv.NewString (value);
            try {
                _members.StaticFields.SetValue ("BEACON_FILTER_NO.Ljava/lang/String;", new JniObjectReference (native_value, JniObjectReferenceType.Invalid));
            } finally {
                JNIEnv.DeleteLocalRef (native_value);
            }
        }
    }

    /// <summary>
    /// Wraps BEACON_FILTER_OFF; like the others, the value is never stored in a managed field, so
    /// there is no stale copy to keep in sync.
    /// </summary>
    [Register ("BEACON_FILTER_OFF")]
    public static string? BeaconFilterOff {
        get {
            var field = _members.StaticFields.GetObjectValue ("BEACON_FILTER_OFF.Ljava/lang/String;");
            return JNIEnv.GetString (field.Handle, JniHandleOwnership.TransferLocalRef);
        }
        set {
            IntPtr native_value = JNIEnv.NewString (value);
            try {
                _members.StaticFields.SetValue ("BEACON_FILTER_OFF.Ljava/lang/String;", new JniObjectReference (native_value, JniObjectReferenceType.Invalid));
            } finally {
                JNIEnv.DeleteLocalRef (native_value);
            }
        }
    }

    /// <summary>
    /// Wraps BEACON_FILTER_ON through the shared static-field table in _members.
    /// </summary>
    [Register ("BEACON_FILTER_ON")]
    public static string? BeaconFilterOn {
        get {
            var field = _members.StaticFields.GetObjectValue ("BEACON_FILTER_ON.Ljava/lang/String;");
            return JNIEnv.GetString (field.Handle, JniHandleOwnership.TransferLocalRef);
        }
        set {
            IntPtr native_value = JNIEnv.NewString (value);
            try {
                _members.StaticFields.SetValue ("BEACON_FILTER_ON.Ljava/lang/String;", new JniObjectReference (native_value, JniObjectReferenceType.Invalid));
            } finally {
                JNIEnv.DeleteLocalRef (native_value);
            }
        }
    }

    /// <summary>
    /// Wraps BEACON_FILTER_TO; a null assignment stores Java null because NewString receives null
    /// and the field is set from that handle.
    /// </summary>
    [Register ("BEACON_FILTER_TO")]
    public static string? BeaconFilterTo {
        get {
            var field = _members.StaticFields.GetObjectValue ("BEACON_FILTER_TO.Ljava/lang/String;");
            return JNIEnv.GetString (field.Handle, JniHandleOwnership.TransferLocalRef);
        }
        set {
            IntPtr native_value = JNIEnv.NewString (value);
            try {
                _members.StaticFields.SetValue ("BEACON_FILTER_TO.Ljava/lang/String;", new JniObjectReference (native_value, JniObjectReferenceType.Invalid));
            } finally {
                JNIEnv.DeleteLocalRef (native_value);
            }
        }
    }

    /// <summary>
    /// Wraps BEACON_FILTER_YES, following the same getter and setter steps as the properties above.
    /// </summary>
    [Register ("BEACON_FILTER_YES")]
    public static string? BeaconFilterYes {
        get {
            var field = _members.StaticFields.GetObjectValue ("BEACON_FILTER_YES.Ljava/lang/String;");
            return JNIEnv.GetString (field.Handle, JniHandleOwnership.TransferLocalRef);
        }
        set {
            IntPtr native_value = JNIEnv.NewString (value);
            try {
                _members.StaticFields.SetValue ("BEACON_FILTER_YES.Ljava/lang/String;", new JniObjectReference (native_value, JniObjectReferenceType.Invalid));
            } finally {
                JNIEnv.DeleteLocalRef (native_value);
            }
        }
    }

    /// <summary>
    /// Wraps the static Java String field ZEBRA_BEACON_CODE; it is read and written exactly like
    /// the filter strings.
    /// </summary>
    [Register ("ZEBRA_BEACON_CODE")]
    public static string? ZebraBeaconCode {
        get {
            var field = _members.StaticFields.GetObjectValue ("ZEBRA_BEACON_CODE.Ljava/lang/String;");
            return JNIEnv.GetString (field.Handle, JniHandleOwnership.TransferLocalRef);
        }
        set {
            IntPtr native_value = JNIEnv.NewString (value);
            try {
                _members.StaticFields.SetValue ("ZEBRA_BEACON_CODE.Ljava/lang/String;", new JniObjectReference (native_value, JniObjectReferenceType.Invalid));
            } finally {
                JNIEnv.DeleteLocalRef (native_value);
            }
        }
    }

    /// <summary>
    /// Raw handle of the Java class held by the member table, for code in this assembly that needs
    /// the jclass directly.
    /// </summary>
    internal static IntPtr class_ref {
        get { return _members.JniPeerType.PeerReference.Handle; }
    }

    /// <summary>
    /// Returns the shared member table so that base-class machinery resolves instance fields and
    /// methods against this Java class.
    /// </summary>
    [DebuggerBrowsable (DebuggerBrowsableState.Never)]
    [EditorBrowsable (EditorBrowsableState.Never)]
    public override JniPeerMembers JniPeerMembers {
        get { return _members; }
    }

    /// <summary>
    /// Reports the Java class at which this binding sits; runtime code compares against it when
    /// choosing between virtual and non-virtual calls.
    /// </summary>
    [DebuggerBrowsable (DebuggerBrowsableState.Never)]
    [EditorBrowsable (EditorBrowsableState.Never)]
    protected override IntPtr ThresholdClass {
        get { return _members.JniPeerType.PeerReference.Handle; }
    }

    /// <summary>
    /// Managed counterpart of ThresholdClass; a subclass instance has a different GetType(), which
    /// is how the runtime tells it apart from a plain BeaconManager.
    /// </summary>
    [DebuggerBrowsable (DebuggerBrowsableState.Never)]
    [EditorBrowsable (EditorBrowsableState.Never)]
    protected override Type ThresholdType {
        get { return _members.ManagedPeerType; }
    }

    /// <summary>
    /// Used by the runtime to wrap an existing Java object, for example the one returned by
    /// GetInstance. The transfer value decides whether the new peer takes over the given reference
    /// or makes its own.
    /// </summary>
    protected BeaconManager (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {
    }

    /// <summary>
    /// Parameterless Java constructor. Base is called with a zero handle so that no Java object
    /// exists yet when the body runs.
    /// </summary>
    [Register (".ctor", "()V", "")]
    public unsafe BeaconManager () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer) {
        const string signature = "()V";
        // A handle can already be set when the Java side created the object first and is now
        // activating its managed peer; creating a second Java object would orphan the first, so
        // the constructor stops here.
        if (Handle != IntPtr.Zero)
            return;
        // GetType() rather than typeof(BeaconManager) lets a managed subclass get a Java object of
        // its own Java class, so its overrides can be reached from Java.
        var instance = _members.InstanceMethods.StartCreateInstance (signature, GetType (), null);
        // The handle is attached before the Java constructor finishes, so any callback the
        // constructor triggers can already find this managed peer.
        SetHandle (instance.Handle, JniHandleOwnership.TransferLocalRef);
        // Completes construction with the same "()V" signature used to start it; the two calls
        // must use matching signatures.
        _members.InstanceMethods.FinishCreateInstance (signature, this, null);
    }

    /// <summary>
    /// Looked up by name through the third Register argument on CompareBeacon when a managed
    /// subclass overrides it; the returned delegate is what Java invokes for compareBeacon on such
    /// an object.
    /// </summary>
    static Delegate GetCompareBeacon_Lcom_zebra_scannercontrol_beacon_entities_ZebraBeacon_Lcom_zebra_scannercontrol_beacon_entities_ZebraBeacon_Handler () {
        // Lazy creation: the first request builds the wrapper around n_CompareBeacon..., and every
        // later request returns the same delegate.
        if (cb_compareBeacon_Lcom_zebra_scannercontrol_beacon_entities_ZebraBeacon_Lcom_zebra_scannercontrol_beacon_entities_ZebraBeacon_ == null)
            cb_compareBeacon_Lcom_zebra_scannercontrol_beacon_entities_ZebraBeacon_Lcom_zebra_scannercontrol_beacon_entities_ZebraBeacon_ = JNINativeWrapper.CreateDelegate (new _JniMarshal_PPLL_Z (n_CompareBeacon_Lcom_zebra_scannercontrol_beacon_entities_ZebraBeacon_Lcom_zebra_scannercontrol_beacon_entities_ZebraBeacon_));
        return cb_compareBeacon_Lcom_zebra_scannercontrol_beacon_entities_ZebraBeacon_Lcom_zebra_scannercontrol_beacon_entities_ZebraBeacon_;
    }

    /// <summary>
    /// Entry point Java calls for compareBeacon on a managed subclass. It turns the three raw
    /// handles into managed objects and then calls the virtual method, so the override runs.
    /// </summary>
    static bool n_CompareBeacon_Lcom_zebra_scannercontrol_beacon_entities_ZebraBeacon_Lcom_zebra_scannercontrol_beacon_entities_ZebraBeacon_ (IntPtr jnienv, IntPtr native__this, IntPtr native_beaconPrimary, IntPtr native_beaconSecondary) {
        // DoNotTransfer because the JNI frame, not this callback, owns the incoming references.
        // The null-forgiving operator assumes Java always passes a live this.
        var manager = global::Java.Lang.Object.GetObject<BeaconManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
        // A null Java argument arrives as a zero handle and becomes a null ZebraBeacon, which the
        // override must tolerate.
        var beaconPrimary = global::Java.Lang.Object.GetObject<ZebraBeacon> (native_beaconPrimary, JniHandleOwnership.DoNotTransfer);
        var beaconSecondary = global::Java.Lang.Object.GetObject<ZebraBeacon> (native_beaconSecondary, JniHandleOwnership.DoNotTransfer);
        // Calls through the virtual slot; a managed subclass's override is what actually runs, and
        // its bool goes straight back to Java as a jboolean.
        return manager.CompareBeacon (beaconPrimary, beaconSecondary);
    }

    /// <summary>
    /// The Register triple gives the Java name, the JNI signature, and the connector method that
    /// supplies the callback delegate. All three must stay consistent with the encoded string in
    /// the body.
    /// </summary>
    [Register ("compareBeacon", "(Lcom/zebra/scannercontrol/beacon/entities/ZebraBeacon;Lcom/zebra/scannercontrol/beacon/entities/ZebraBeacon;)Z", "GetCompareBeacon_Lcom_zebra_scannercontrol_beacon_entities_ZebraBeacon_Lcom_zebra_scannercontrol_beacon_entities_ZebraBeacon_Handler")]
    public virtual unsafe bool CompareBeacon (ZebraBeacon? beaconPrimary, ZebraBeacon? beaconSecondary) {
        try {
            // Two argument slots on the stack, one per Java parameter, in declaration order;
            // stackalloc avoids a heap allocation on every call.
            JniArgumentValue* args = stackalloc JniArgumentValue [2];
            // A null managed beacon is sent as a zero handle, which Java sees as null.
            args [0] = new JniArgumentValue (beaconPrimary == null ? IntPtr.Zero : beaconPrimary.Handle);
            args [1] = new JniArgumentValue (beaconSecondary == null ? IntPtr.Zero : beaconSecondary.Handle);
            // For a plain BeaconManager the Java method is called virtually. For a managed
            // subclass the member table calls BeaconManager's Java implementation non-virtually,
            // so a base.CompareBeacon call inside an override reaches Java rather than re-entering
            // the override.
            return _members.InstanceMethods.InvokeVirtualBooleanMethod ("compareBeacon.(Lcom/zebra/scannercontrol/beacon/entities/ZebraBeacon;Lcom/zebra/scannercontrol/beacon/entities/ZebraBeacon;)Z", this, args);
        } finally {
            // Keeps both wrappers reachable until the Java call returns; otherwise one could be
            // collected after its Handle was read and release the Java reference while Java is
            // still using it.
            GC.KeepAlive (beaconPrimary);
            GC.KeepAlive (beaconSecondary);
        }
    }

    /// <summary>
    /// Handler for the single-beacon filter method; it follows the same lazy pattern as the
    /// compareBeacon handler but uses a one-object marshaller.
    /// </summary>
    static Delegate GetFilter_Lcom_zebra_scannercontrol_beacon_entities_ZebraBeacon_Handler () {
        if (cb_filter_Lcom_zebra_scannercontrol_beacon_entities_ZebraBeacon_ == null)
            cb_filter_Lcom_zebra_scannercontrol_beacon_entities_ZebraBeacon_ = JNINativeWrapper.CreateDelegate (new _JniMarshal_PPL_Z (n_Filter_Lcom_zebra_scannercontrol_beacon_entities_ZebraBeacon_));
        return cb_filter_Lcom_zebra_scannercontrol_beacon_entities_ZebraBeacon_;
    }

    /// <summary>
    /// Callback Java uses for filter on a managed subclass; it converts only the beacon handle
    /// before dispatching.
    /// </summary>
    static bool n_Filter_Lcom_zebra_scannercontrol_beacon_entities_ZebraBeacon_ (IntPtr jnienv, IntPtr native__this, IntPtr native_beacon) {
        var manager = global::Java.Lang.Object.GetObject<BeaconManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
        var beacon = global::Java.Lang.Object.GetObject<ZebraBeacon> (native_beacon, JniHandleOwnership.DoNotTransfer);
        return manager.Filter (beacon);
    }

    [Register ("filter", "(Lcom/zebra/scannercontrol/beacon/entities/ZebraBeacon;)Z", "GetFilter_Lcom_zebra_scannercontrol_beacon_entities_ZebraBeacon_Handler")]
    public virtual unsafe bool Filter (ZebraBeacon? beacon) {
        try {
            JniArgumentValue* args = stackalloc JniArgumentValue [1];
            args [0] = new JniArgumentValue (beacon == null ? IntPtr.Zero : beacon.Handle);
            return _members.InstanceMethods.InvokeVirtualBooleanMethod ("filter.(Lcom/zebra/scannercontrol/beacon/entities/ZebraBeacon;)Z", this, args);
        } finally {
            GC.KeepAlive (beacon);
        }
    }

    /// <summary>
    /// Connector for filterByBatteryChargeStatus; the string filter parameters of the methods below
    /// all share this handler-and-callback shape.
    /// </summary>
    static Delegate GetFilterByBatteryChargeStatus_Lcom_zebra_scannercontrol_beacon_entities_ZebraBeacon_Ljava_lang_String_Handler () {
        if (cb_filterByBatteryChargeStatus_Lcom_zebra_scannercontrol_beacon_entities_ZebraBeacon_Ljava_lang_String_ == null)
            cb_filterByBatteryChargeStatus_Lcom_zebra_scannercontrol_beacon_entities_ZebraBeacon_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate (new _JniMarshal_PPLL_Z (n_FilterByBatteryChargeStatus_Lcom_zebra_scannercontrol_beacon_entities_ZebraBeacon_Ljava_lang_String_));
        return cb_filterByBatteryChargeStatus_Lcom_zebra_scannercontrol_beacon_entities_ZebraBeacon_Ljava_lang_String_;
    }

    static bool n_FilterByBatteryChargeStatus_Lcom_zebra_scannercontrol_beacon_entities_ZebraBeacon_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_beacon, IntPtr native_zFilterBatteryStatus) {
        var manager = global::Java.Lang.Object.GetObject<BeaconManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
        var beacon = global::Java.Lang.Object.GetObject<ZebraBeacon> (native_beacon, JniHandleOwnership.DoNotTransfer);
        // Copies the Java string argument into a managed string without taking over its reference;
        // a Java null arrives as a null string.
        var zFilterBatteryStatus = JNIEnv.GetString (native_zFilterBatteryStatus, JniHandleOwnership.DoNotTransfer);
        return manager.FilterByBatteryChargeStatus (beacon, zFilterBatteryStatus);
    }

    [Register ("filterByBatteryChargeStatus", "(Lcom/zebra/scannercontrol/beacon/entities/ZebraBeacon;Ljava/lang/String;)Z", "GetFilterByBatteryChargeStatus_Lcom_zebra_scannercontrol_beacon_entities_ZebraBeacon_Ljava_lang_String_Handler")]
    public virtual unsafe bool FilterByBatteryChargeStatus (ZebraBeacon? beacon, string? zFilterBatteryStatus) {
        // The Java string is created before the try block so that the finally always sees a
        // defined handle, including the zero handle produced for a null argument.
        IntPtr native_zFilterBatteryStatus = JNIEnv.NewString (zFilterBatteryStatus);
        try {
            JniArgumentValue* args = stackalloc JniArgumentValue [2];
            args [0] = new JniArgumentValue (beacon == null ? IntPtr.Zero : beacon.Handle);
            // The string handle goes in the second slot, matching the Ljava/lang/String; position
            // in the signature.
            args [1] = new JniArgumentValue (native_zFilterBatteryStatus);
            return _members.InstanceMethods.InvokeVirtualBooleanMethod ("filterByBatteryChargeStatus.(Lcom/zebra/scannercontrol/beacon/entities/ZebraBeacon;Ljava/lang/String;)Z", this, args);
        } finally {
            // The temporary Java string is deleted even if the Java method throws, which keeps
            // repeated filtering from filling the local reference table.
            JNIEnv.DeleteLocalRef (native_zFilterBatteryStatus);
            GC.KeepAlive (beacon);
        }
    }

    /// <summary>
    /// Connector for filterByBatteryPercentage, whose second parameter is a Java HashMap rather
    /// than a string.
    /// </summary>
    static Delegate GetFilterByBatteryPercentage_Lcom_zebra_scannercontrol_beacon_entities_ZebraBeacon_Ljava_util_HashMap_Handler () {
        if (cb_filterByBatteryPercentage_Lcom_zebra_scannercontrol_beacon_entities_ZebraBeacon_Ljava_util_HashMap_ == null)
            cb_filterByBatteryPercentage_Lcom_zebra_scannercontrol_beacon_entities_ZebraBeacon_Ljava_util_HashMap_ = JNINativeWrapper.CreateDelegate (new _JniMarshal_PPLL_Z (n_FilterByBatteryPercentage_Lcom_zebra_scannercontrol_beacon_entities_ZebraBeacon_Ljava_util_HashMap_));
        return cb_filterByBatteryPercentage_Lcom_zebra_scannercontrol_beacon_entities_ZebraBeacon_Ljava_util_HashMap_;
    }

    static bool n_FilterByBatteryPercentage_Lcom_zebra_scannercontrol_beacon_entities_ZebraBeacon_Ljava_util_HashMap_ (IntPtr jnienv, IntPtr native__this, IntPtr native_beacon, IntPtr native_zFilterBatteryPercentage) {
        var manager = global::Java.Lang.Object.GetObject<BeaconManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
        var beacon = global::Java.Lang.Object.GetObject<ZebraBeacon> (native_beacon, JniHandleOwnership.DoNotTransfer);
        // Wraps the incoming Java HashMap as a string-to-Integer dictionary over the caller's
        // reference; DoNotTransfer leaves that reference with the JNI frame.
        var zFilterBatteryPercentage = JavaDictionary<string, global::Java.Lang.Integer>.FromJniHandle (native_zFilterBatteryPercentage, JniHandleOwnership.DoNotTransfer);
        return manager.FilterByBatteryPercentage (beacon, zFilterBatteryPercentage);
    }

    [Register ("filterByBatteryPercentage", "(Lcom/zebra/scannercontrol/beacon/entities/ZebraBeacon;Ljava/util/HashMap;)Z", "GetFilterByBatteryPercentage_Lcom_zebra_scannercontrol_beacon_entities_ZebraBeacon_Ljava_util_HashMap_Handler")]
    public virtual unsafe bool FilterByBatteryPercentage (ZebraBeacon? beacon, IDictionary<string, global::Java.Lang.Integer>? zFilterBatteryPercentage) {
        // Produces a local reference to a Java map for the dictionary; a null dictionary becomes a
        // zero handle and Java receives null.
        IntPtr native_zFilterBatteryPercentage = JavaDictionary<string, global::Java.Lang.Integer>.ToLocalJniHandle (zFilterBatteryPercentage);
        try {
            JniArgumentValue* args = stackalloc JniArgumentValue [2];
            args [0] = new JniArgumentValue (beacon == null ? IntPtr.Zero : beacon.Handle);
            args [1] = new JniArgumentValue (native_zFilterBatteryPercentage);
            return _members.InstanceMethods.InvokeVirtualBooleanMethod ("filterByBatteryPercentage.(Lcom/zebra/scannercontrol/beacon/entities/ZebraBeacon;Ljava/util/HashMap;)Z", this, args);
        } finally {
            // Frees the map's local reference, then keeps both the beacon and the dictionary
            // wrapper alive until this point so neither is finalized during the call.
            JNIEnv.DeleteLocalRef (native_zFilterBatteryPercentage);
            GC.KeepAlive (beacon);
            GC.KeepAlive (zFilterBatteryPercentage);
        }
    }

    /// <summary>
    /// Connector for filterByConfigFileName, which takes one string filter like the battery-status
    /// variant.
    /// </summary>
    static Delegate GetFilterByConfigFileName_Lcom_zebra_scannercontrol_beacon_entities_ZebraBeacon_Ljava_lang_String_Handler () {
        if (cb_filterByConfigFileName_Lcom_zebra_scannercontrol_beacon_entities_ZebraBeacon_Ljava_lang_String_ == null)
            cb_filterByConfigFileName_Lcom_zebra_scannercontrol_beacon_entities_ZebraBeacon_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate (new _JniMarshal_PPLL_Z (n_FilterByConfigFileName_Lcom_zebra_scannercontrol_beacon_entities_ZebraBeacon_Ljava_lang_String_));
        return cb_filterByConfigFileName_Lcom_zebra_scannercontrol_beacon_entities_ZebraBeacon_Ljava_lang_String_;
    }

    static bool n_FilterByConfigFileName_Lcom_zebra_scannercontrol_beacon_entities_ZebraBeacon_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_beacon, IntPtr native_zFilterConfigFileName) {
        var manager = global::Java.Lang.Object.GetObject<BeaconManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
        var beacon = global::Java.Lang.Object.GetObject<ZebraBeacon> (native_beacon, JniHandleOwnership.DoNotTransfer);
        // The file name string is copied out of Java before dispatch, so the override gets a plain
        // managed string with no JNI lifetime attached.
        var zFilterConfigFileName = JNIEnv.GetString (native_zFilterConfigFileName, JniHandleOwnership.DoNotTransfer);
        return manager.FilterByConfigFileName (beacon, zFilterConfigFileName);
    }

    [Register ("filterByConfigFileName", "(Lcom/zebra/scannercontrol/beacon/entities/ZebraBeacon;Ljava/lang/String;)Z", "GetFilterByConfigFileName_Lcom_zebra_scannercontrol_beacon_entities_ZebraBeacon_Ljava_lang_String_Handler")]
    public virtual unsafe bool FilterByConfigFileName (ZebraBeacon? beacon, string? zFilterConfigFileName) {
        // Converts the managed filter value into a new local Java string for the length of this
        // call only.
        IntPtr native_zFilterConfigFileName = JNIEnv.NewString (zFilterConfigFileName);
        try {
            JniArgumentValue* args = stackalloc JniArgumentValue [2];
            args [0] = new JniArgumentValue (beacon == null ? IntPtr.Zero : beacon.Handle);
            args [1] = new JniArgumentValue (native_zFilterConfigFileName);
            return _members.InstanceMethods.InvokeVirtualBooleanMethod ("filterByConfigFileName.(Lcom/zebra/scannercontrol/beacon/entities/ZebraBeacon;Ljava/lang/String;)Z", this, args);
        } finally {
            JNIEnv.DeleteLocalRef (native_zFilterConfigFileName);
            GC.KeepAlive (beacon);
        }
    }

    /// <summary>
    /// Connector for filterByDateOfManufacture, the second HashMap-taking filter; unlike the
    /// battery one, both its keys and its values are strings.
    /// </summary>
    static Delegate GetFilterByDateOfManufacture_Lcom_zebra_scannercontrol_beacon_entities_ZebraBeacon_Ljava_util_HashMap_Handler () {
        if (cb_filterByDateOfManufacture_Lcom_zebra_scannercontrol_beacon_entities_ZebraBeacon_Ljava_util_HashMap_ == null)
            cb_filterByDateOfManufacture_Lcom_zebra_scannercontrol_beacon_entities_ZebraBeacon_Ljava_util_HashMap_ = JNINativeWrapper.CreateDelegate (new _JniMarshal_PPLL_Z (n_FilterByDateOfManufacture_Lcom_zebra_scannercontrol_beacon_entities_ZebraBeacon_Ljava_util_HashMap_));
        return cb_filterByDateOfManufacture_Lcom_zebra_scannercontrol_beacon_entities_ZebraBeacon_Ljava_util_HashMap_;
    }

    static bool n_FilterByDateOfManufacture_Lcom_zebra_scannercontrol_beacon_entities_ZebraBeacon_Ljava_util_HashMap_ (IntPtr jnienv, IntPtr native__this, IntPtr native_beacon, IntPtr native_zFilterDateOfManufacture) {
        var manager = global::Java.Lang.Object.GetObject<BeaconManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
        var beacon = global::Java.Lang.Object.GetObject<ZebraBeacon> (native_beacon, JniHandleOwnership.DoNotTransfer);
        // Views the Java HashMap as a string-to-string dictionary; the override must not hold on
        // to it past the callback, because the underlying local reference belongs to the JNI
        // frame.
        var zFilterDateOfManufacture = JavaDictionary<string, string>.FromJniHandle (native_zFilterDateOfManufacture, JniHandleOwnership.DoNotTransfer);
        return manager.FilterByDateOfManufacture (beacon, zFilterDateOfManufacture);
    }

    [Register ("filterByDateOfManufacture", "(Lcom/zebra/scannercontrol/beacon/entities/ZebraBeacon;Ljava/util/HashMap;)Z", "GetFilterByDateOfManufacture_Lcom_zebra_scannercontrol_beacon_entities_ZebraBeacon_Ljava_util_HashMap_Handler")]
    public virtual unsafe bool FilterByDateOfManufacture (ZebraBeacon? beacon, IDictionary<string, string>? zFilterDateOfManufacture) {
        // Marshals the string dictionary to a Java map local reference; the Java signature demands
        // a java.util.HashMap here.
        IntPtr native_zFilterDateOfManufacture = JavaDictionary<string, string>.ToLocalJniHandle (zFilterDateOfManufacture);
        try {
            JniArgumentValue* args = stackalloc JniArgumentValue [2];
            args [0] = new JniArgumentValue (beacon == null ? IntPtr.Zero : beacon.Handle);
            args [1] = new JniArgumentValue (native_zFilterDateOfManufacture);
            return _members.InstanceMethods.InvokeVirtualBooleanMethod ("filterByDateOfManufacture.(Lcom/zebra/scannercontrol/beacon/entities/ZebraBeacon;Ljava/util/HashMap;)Z", this, args);
        } finally {
            // Deleting the local reference first, then calling KeepAlive, keeps the managed
            // dictionary pinned right up to the end of the Java call.
            JNIEnv.DeleteLocalRef (native_zFilterDateOfManufacture);
            GC.KeepAlive (beacon);
            GC.KeepAlive (zFilterDateOfManufacture);
        }
    }

    /// <summary>
    /// Connector for filterByInCradle; its callback and wrapper match the other single-string
    /// filters step for step.
    /// </summary>
    static Delegate GetFilterByInCradle_Lcom_zebra_scannercontrol_beacon_entities_ZebraBeacon_Ljava_lang_String_Handler () {
        if (cb_filterByInCradle_Lcom_zebra_scannercontrol_beacon_entities_ZebraBeacon_Ljava_lang_String_ == null)
            cb_filterByInCradle_Lcom_zebra_scannercontrol_beacon_entities_ZebraBeacon_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate (new _JniMarshal_PPLL_Z (n_FilterByInCradle_Lcom_zebra_scannercontrol_beacon_entities_ZebraBeacon_Ljava_lang_String_));
        return cb_filterByInCradle_Lcom_zebra_scannercontrol_beacon_entities_ZebraBeacon_Ljava_lang_String_;
    }

    static bool n_FilterByInCradle_Lcom_zebra_scannercontrol_beacon_entities_ZebraBeacon_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_beacon, IntPtr native_zFilterInCradle) {
        var manager = global::Java.Lang.Object.GetObject<BeaconManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
        var beacon = global::Java.Lang.Object.GetObject<ZebraBeacon> (native_beacon, JniHandleOwnership.DoNotTransfer);
        // The in-cradle filter arrives as a Java string, not a boolean, so the override compares
        // text.
        var zFilterInCradle = JNIEnv.GetString (native_zFilterInCradle, JniHandleOwnership.DoNotTransfer);
        return manager.FilterByInCradle (beacon, zFilterInCradle);
    }

    [Register ("filterByInCradle", "(Lcom/zebra/scannercontrol/beacon/entities/ZebraBeacon;Ljava/lang/String;)Z", "GetFilterByInCradle_Lcom_zebra_scannercontrol_beacon_entities_ZebraBeacon_Ljava_lang_String_Handler")]
    public virtual unsafe bool FilterByInCradle (ZebraBeacon? beacon, string? zFilterInCradle) {
        // The string filter value is passed through unchanged; this wrapper does no validation and
        // any value, including null, reaches Java as is.
        IntPtr native_zFilterInCradle = JNIEnv.NewString (zFilterInCradle);
        try {
            JniArgumentValue* args = stackalloc JniArgumentValue [2];
            args [0] = new JniArgumentValue (beacon == null ? IntPtr.Zero : beacon.Handle);
            args [1] = new JniArgumentValue (native_zFilterInCradle);
            return _members.InstanceMethods.InvokeVirtualBooleanMethod ("filterByInCradle.(Lcom/zebra/scannercontrol/beacon/entities/ZebraBeacon;Ljava/lang/String;)Z", this, args);
        } finally {
            JNIEnv.DeleteLocalRef (native_zFilterInCradle);
            GC.KeepAlive (beacon);
        }
    }

    /// <summary>
    /// Connector for filterByInMotion; Java reaches it only when a managed subclass overrides
    /// FilterByInMotion.
    /// </summary>
    static Delegate GetFilterByInMotion_Lcom_zebra_scannercontrol_beacon_entities_ZebraBeacon_Ljava_lang_String_Handler () {
        if (cb_filterByInMotion_Lcom_zebra_scannercontrol_beacon_entities_ZebraBeacon_Ljava_lang_String_ == null)
            cb_filterByInMotion_Lcom_zebra_scannercontrol_beacon_entities_ZebraBeacon_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate (new _JniMarshal_PPLL_Z (n_FilterByInMotion_Lcom_zebra_scannercontrol_beacon_entities_ZebraBeacon_Ljava_lang_String_));
        return cb_filterByInMotion_Lcom_zebra_scannercontrol_beacon_entities_ZebraBeacon_Ljava_lang_String_;
    }

    static bool n_FilterByInMotion_Lcom_zebra_scannercontrol_beacon_entities_ZebraBeacon_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_beacon, IntPtr native_zFilterInMotion) {
        var manager = global::Java.Lang.Object.GetObject<BeaconManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
        var beacon = global::Java.Lang.Object.GetObject<ZebraBeacon> (native_beacon, JniHandleOwnership.DoNotTransfer);
        var zFilterInMotion = JNIEnv.GetString (native_zFilterInMotion, JniHandleOwnership.DoNotTransfer);
        return manager.FilterByInMotion (beacon, zFilterInMotion);
    }

    [Register ("filterByInMotion", "(Lcom/zebra/scannercontrol/beacon/entities/ZebraBeacon;Ljava/lang/String;)Z", "GetFilterByInMotion_Lcom_zebra_scannercontrol_beacon_entities_ZebraBeacon_Ljava_lang_String_Handler")]
    public virtual unsafe bool FilterByInMotion (ZebraBeacon? beacon, string? zFilterInMotion) {
        // New local Java string for the motion filter, released in the finally below whatever the
        // outcome.
        IntPtr native_zFilterInMotion = JNIEnv.NewString (zFilterInMotion);
        try {
            JniArgumentValue* args = stackalloc JniArgumentValue [2];
            args [0] = new JniArgumentValue (beacon == null ? IntPtr.Zero : beacon.Handle);
            args [1] = new JniArgumentValue (native_zFilterInMotion);
            return _members.InstanceMethods.InvokeVirtualBooleanMethod ("filterByInMotion.(Lcom/zebra/scannercontrol/beacon/entities/ZebraBeacon;Ljava/lang/String;)Z", this, args);
        } finally {
            JNIEnv.DeleteLocalRef (native_zFilterInMotion);
            GC.KeepAlive (beacon);
        }
    }

    /// <summary>
    /// Connector for filterByIsConnected, again with a string-typed filter value.
    /// </summary>
    static Delegate GetFilterByIsConnected_Lcom_zebra_scannercontrol_beacon_entities_ZebraBeacon_Ljava_lang_String_Handler () {
        if (cb_filterByIsConnected_Lcom_zebra_scannercontrol_beacon_entities_ZebraBeacon_Ljava_lang_String_ == null)
            cb_filterByIsConnected_Lcom_zebra_scannercontrol_beacon_entities_ZebraBeacon_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate (new _JniMarshal_PPLL_Z (n_FilterByIsConnected_Lcom_zebra_scannercontrol_beacon_entities_ZebraBeacon_Ljava_lang_String_));
        return cb_filterByIsConnected_Lcom_zebra_scannercontrol_beacon_entities_ZebraBeacon_Ljava_lang_String_;
    }

    static bool n_FilterByIsConnected_Lcom_zebra_scannercontrol_beacon_entities_ZebraBeacon_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_beacon, IntPtr native_zFilterIsConnected) {
        var manager = global::Java.Lang.Object.GetObject<BeaconManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
        var beacon = global::Java.Lang.Object.GetObject<ZebraBeacon> (native_beacon, JniHandleOwnership.DoNotTransfer);
        var zFilterIsConnected = JNIEnv.GetString (native_zFilterIsConnected, JniHandleOwnership.DoNotTransfer);
        return manager.FilterByIsConnected (beacon, zFilterIsConnected);
    }

    [Register ("filterByIsConnected", "(Lcom/zebra/scannercontrol/beacon/entities/ZebraBeacon;Ljava/lang/String;)Z", "GetFilterByIsConnected_Lcom_zebra_scannercontrol_beacon_entities_ZebraBeacon_Ljava_lang_String_Handler")]
    public virtual unsafe bool FilterByIsConnected (ZebraBeacon? beacon, string? zFilterIsConnected) {
        // The connected-state filter is sent as a Java string handle in the second argument slot.
        IntPtr native_zFilterIsConnected = JNIEnv.NewString (zFilterIsConnected);
        try {
            JniArgumentValue* args = stackalloc JniArgumentValue [2];
            args [0] = new JniArgumentValue (beacon == null ? IntPtr.Zero : beacon.Handle);
            args [1] = new JniArgumentValue (native_zFilterIsConnected);
            return _members.InstanceMethods.InvokeVirtualBooleanMethod ("filterByIsConnected.(Lcom/zebra/scannercontrol/beacon/entities/ZebraBeacon;Ljava/lang/String;)Z", this, args);
        } finally {
            JNIEnv.DeleteLocalRef (native_zFilterIsConnected);
            GC.KeepAlive (beacon);
        }
    }

    /// <summary>
    /// Connector for filterByModelNo; the encoded method string in the wrapper must match this
    /// Register signature exactly.
    /// </summary>
    static Delegate GetFilterByModelNo_Lcom_zebra_scannercontrol_beacon_entities_ZebraBeacon_Ljava_lang_String_Handler () {
        if (cb_filterByModelNo_Lcom_zebra_scannercontrol_beacon_entities_ZebraBeacon_Ljava_lang_String_ == null)
            cb_filterByModelNo_Lcom_zebra_scannercontrol_beacon_entities_ZebraBeacon_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate (new _JniMarshal_PPLL_Z (n_FilterByModelNo_Lcom_zebra_scannercontrol_beacon_entities_ZebraBeacon_Ljava_lang_String_));
        return cb_filterByModelNo_Lcom_zebra_scannercontrol_beacon_entities_ZebraBeacon_Ljava_lang_String_;
    }

    static bool n_FilterByModelNo_Lcom_zebra_scannercontrol_beacon_entities_ZebraBeacon_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_beacon, IntPtr native_zFilterModelNo) {
        var manager = global::Java.Lang.Object.GetObject<BeaconManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
        var beacon = global::Java.Lang.Object.GetObject<ZebraBeacon> (native_beacon, JniHandleOwnership.DoNotTransfer);
        // The model number filter is copied into managed memory before the override sees it.
        var zFilterModelNo = JNIEnv.GetString (native_zFilterModelNo, JniHandleOwnership.DoNotTransfer);
        return manager.FilterByModelNo (beacon, zFilterModelNo);
    }

    [Register ("filterByModelNo", "(Lcom/zebra/scannercontrol/beacon/entities/ZebraBeacon;Ljava/lang/String;)Z", "GetFilterByModelNo_Lcom_zebra_scannercontrol_beacon_entities_ZebraBeacon_Ljava_lang_String_Handler")]
    public virtual unsafe bool FilterByModelNo (ZebraBeacon? beacon, string? zFilterModelNo) {
        IntPtr native_zFilterModelNo = JNIEnv.NewString (zFilterModelNo);
        try {
            JniArgumentValue* args = stackalloc JniArgumentValue [2];
            args [0] = new JniArgumentValue (beacon == null ? IntPtr.Zero : beacon.Handle);
            args [1] = new JniArgumentValue (native_zFilterModelNo);
            return _members.InstanceMethods.InvokeVirtualBooleanMethod ("filterByModelNo.(Lcom/zebra/scannercontrol/beacon/entities/ZebraBeacon;Ljava/lang/String;)Z", this, args);
        } finally {
            JNIEnv.DeleteLocalRef (native_zFilterModelNo);
            GC.KeepAlive (beacon);
        }
    }

    /// <summary>
    /// Connector for filterByProductReleaseName, sharing the two-object-argument, boolean-return
    /// marshaller with the other filters.
    /// </summary>
    static Delegate GetFilterByProductReleaseName_Lcom_zebra_scannercontrol_beacon_entities_ZebraBeacon_Ljava_lang_String_Handler () {
        if (cb_filterByProductReleaseName_Lcom_zebra_scannercontrol_beacon_entities_ZebraBeacon_Ljava_lang_String_ == null)
            cb_filterByProductReleaseName_Lcom_zebra_scannercontrol_beacon_entities_ZebraBeacon_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate (new _JniMarshal_PPLL_Z (n_FilterByProductReleaseName_Lcom_zebra_scannercontrol_beacon_entities_ZebraBeacon_Ljava_lang_String_));
        return cb_filterByProductReleaseName_Lcom_zebra_scannercontrol_beacon_entities_ZebraBeacon_Ljava_lang_String_;
    }

    static bool n_FilterByProductReleaseName_Lcom_zebra_scannercontrol_beacon_entities_ZebraBeacon_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_beacon, IntPtr native_zFilterProductReleaseName) {
        var manager = global::Java.Lang.Object.GetObject<BeaconManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
        var beacon = global::Java.Lang.Object.GetObject<ZebraBeacon> (native_beacon, JniHandleOwnership.DoNotTransfer);
        var zFilterProductReleaseName = JNIEnv.GetString (native_zFilterProductReleaseName, JniHandleOwnership.DoNotTransfer);
        return manager.FilterByProductReleaseName (beacon, zFilterProductReleaseName);
    }

    [Register ("filterByProductReleaseName", "(Lcom/zebra/scannercontrol/beacon/entities/ZebraBeacon;Ljava/lang/String;)Z", "GetFilterByProductReleaseName_Lcom_zebra_scannercontrol_beacon_entities_ZebraBeacon_Ljava_lang_String_Handler")]
    public virtual unsafe bool FilterByProductReleaseName (ZebraBeacon? beacon, string? zFilterProductReleaseName) {
        // Local Java string for the release-name filter, passed in slot one and released after the
        // call.
        IntPtr native_zFilterProductReleaseName = JNIEnv.NewString (zFilterProductReleaseName);
        try {
            JniArgumentValue* args = stackalloc JniArgumentValue [2];
            args [0] = new JniArgumentValue (beacon == null ? IntPtr.Zero : beacon.Handle);
            args [1] = new JniArgumentValue (native_zFilterProductReleaseName);
            return _members.InstanceMethods.InvokeVirtualBooleanMethod ("filterByProductReleaseName.(Lcom/zebra/scannercontrol/beacon/entities/ZebraBeacon;Ljava/lang/String;)Z", this, args);
        } finally {
            JNIEnv.DeleteLocalRef (native_zFilterProductReleaseName);
            GC.KeepAlive (beacon);
        }
    }

    /// <summary>
    /// Connector for filterByRSSIPowerReference; the filter value crosses JNI as a string even
    /// though the name suggests a number.
    /// </summary>
    static Delegate GetFilterByRSSIPowerReference_Lcom_zebra_scannercontrol_beacon_entities_ZebraBeacon_Ljava_lang_String_Handler () {
        if (cb_filterByRSSIPowerReference_Lcom_zebra_scannercontrol_beacon_entities_ZebraBeacon_Ljava_lang_String_ == null)
            cb_filterByRSSIPowerReference_Lcom_zebra_scannercontrol_beacon_entities_ZebraBeacon_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate (new _JniMarshal_PPLL_Z (n_FilterByRSSIPowerReference_Lcom_zebra_scannercontrol_beacon_entities_ZebraBeacon_Ljava_lang_String_));
        return cb_filterByRSSIPowerReference_Lcom_zebra_scannercontrol_beacon_entities_ZebraBeacon_Ljava_lang_String_;
    }

    static bool n_FilterByRSSIPowerReference_Lcom_zebra_scannercontrol_beacon_entities_ZebraBeacon_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_beacon, IntPtr native_zFilterRSSIPowerReference) {
        var manager = global::Java.Lang.Object.GetObject<BeaconManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
        var beacon = global::Java.Lang.Object.GetObject<ZebraBeacon> (native_beacon, JniHandleOwnership.DoNotTransfer);
        var zFilterRSSIPowerReference = JNIEnv.GetString (native_zFilterRSSIPowerReference, JniHandleOwnership.DoNotTransfer);
        return manager.FilterByRSSIPowerReference (beacon, zFilterRSSIPowerReference);
    }

    [Register ("filterByRSSIPowerReference", "(Lcom/zebra/scannercontrol/beacon/entities/ZebraBeacon;Ljava/lang/String;)Z", "GetFilterByRSSIPowerReference_Lcom_zebra_scannercontrol_beacon_entities_ZebraBeacon_Ljava_lang_String_Handler")]
    public virtual unsafe bool FilterByRSSIPowerReference (ZebraBeacon? beacon, string? zFilterRSSIPowerReference) {
        // The power-reference value stays a string on both sides; any numeric parsing happens in
        // the Java method, not here.
        IntPtr native_zFilterRSSIPowerReference = JNIEnv.NewString (zFilterRSSIPowerReference);
        try {
            JniArgumentValue* args = stackalloc JniArgumentValue [2];
            args [0] = new JniArgumentValue (beacon == null ? IntPtr.Zero : beacon.Handle);
            args [1] = new JniArgumentValue (native_zFilterRSSIPowerReference);
            return _members.InstanceMethods.InvokeVirtualBooleanMethod ("filterByRSSIPowerReference.(Lcom/zebra/scannercontrol/beacon/entities/ZebraBeacon;Ljava/lang/String;)Z", this, args);
        } finally {
            JNIEnv.DeleteLocalRef (native_zFilterRSSIPowerReference);
            GC.KeepAlive (beacon);
        }
    }

    /// <summary>
    /// Connector for filterBySerialNo, following the same lazy delegate caching.
    /// </summary>
    static Delegate GetFilterBySerialNo_Lcom_zebra_scannercontrol_beacon_entities_ZebraBeacon_Ljava_lang_String_Handler () {
        if (cb_filterBySerialNo_Lcom_zebra_scannercontrol_beacon_entities_ZebraBeacon_Ljava_lang_String_ == null)
            cb_filterBySerialNo_Lcom_zebra_scannercontrol_beacon_entities_ZebraBeacon_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate (new _JniMarshal_PPLL_Z (n_FilterBySerialNo_Lcom_zebra_scannercontrol_beacon_entities_ZebraBeacon_Ljava_lang_String_));
        return cb_filterBySerialNo_Lcom_zebra_scannercontrol_beacon_entities_ZebraBeacon_Ljava_lang_String_;
    }

    static bool n_FilterBySerialNo_Lcom_zebra_scannercontrol_beacon_entities_ZebraBeacon_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_beacon, IntPtr native_zFilterSerialNo) {
        var manager = global::Java.Lang.Object.GetObject<BeaconManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
        var beacon = global::Java.Lang.Object.GetObject<ZebraBeacon> (native_beacon, JniHandleOwnership.DoNotTransfer);
        var zFilterSerialNo = JNIEnv.GetString (native_zFilterSerialNo, JniHandleOwnership.DoNotTransfer);
        return manager.FilterBySerialNo (beacon, zFilterSerialNo);
    }

    [Register ("filterBySerialNo", "(Lcom/zebra/scannercontrol/beacon/entities/ZebraBeacon;Ljava/lang/String;)Z", "GetFilterBySerialNo_Lcom_zebra_scannercontrol_beacon_entities_ZebraBeacon_Ljava_lang_String_Handler")]
    public virtual unsafe bool FilterBySerialNo (ZebraBeacon? beacon, string? zFilterSerialNo) {
        // Serial number filter string created as a local reference scoped to this invocation.
        IntPtr native_zFilterSerialNo = JNIEnv.NewString (zFilterSerialNo);
        try {
            JniArgumentValue* args = stackalloc JniArgumentValue [2];
            args [0] = new JniArgumentValue (beacon == null ? IntPtr.Zero : beacon.Handle);
            args [1] = new JniArgumentValue (native_zFilterSerialNo);
            return _members.InstanceMethods.InvokeVirtualBooleanMethod ("filterBySerialNo.(Lcom/zebra/scannercontrol/beacon/entities/ZebraBeacon;Ljava/lang/String;)Z", this, args);
        } finally {
            JNIEnv.DeleteLocalRef (native_zFilterSerialNo);
            GC.KeepAlive (beacon);
        }
    }

    /// <summary>
    /// Connector for filterByVirtualTetherAlarm, the last of the string-argument filters.
    /// </summary>
    static Delegate GetFilterByVirtualTetherAlarm_Lcom_zebra_scannercontrol_beacon_entities_ZebraBeacon_Ljava_lang_String_Handler () {
        if (cb_filterByVirtualTetherAlarm_Lcom_zebra_scannercontrol_beacon_entities_ZebraBeacon_Ljava_lang_String_ == null)
            cb_filterByVirtualTetherAlarm_Lcom_zebra_scannercontrol_beacon_entities_ZebraBeacon_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate (new _JniMarshal_PPLL_Z (n_FilterByVirtualTetherAlarm_Lcom_zebra_scannercontrol_beacon_entities_ZebraBeacon_Ljava_lang_String_));
        return cb_filterByVirtualTetherAlarm_Lcom_zebra_scannercontrol_beacon_entities_ZebraBeacon_Ljava_lang_String_;
    }

    static bool n_FilterByVirtualTetherAlarm_Lcom_zebra_scannercontrol_beacon_entities_ZebraBeacon_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_beacon, IntPtr native_zFilterVirtualTetherAlarm) {
        var manager = global::Java.Lang.Object.GetObject<BeaconManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
        var beacon = global::Java.Lang.Object.GetObject<ZebraBeacon> (native_beacon, JniHandleOwnership.DoNotTransfer);
        var zFilterVirtualTetherAlarm = JNIEnv.GetString (native_zFilterVirtualTetherAlarm, JniHandleOwnership.DoNotTransfer);
        return manager.FilterByVirtualTetherAlarm (beacon, zFilterVirtualTetherAlarm);
    }

    [Register ("filterByVirtualTetherAlarm", "(Lcom/zebra/scannercontrol/beacon/entities/ZebraBeacon;Ljava/lang/String;)Z", "GetFilterByVirtualTetherAlarm_Lcom_zebra_scannercontrol_beacon_entities_ZebraBeacon_Ljava_lang_String_Handler")]
    public virtual unsafe bool FilterByVirtualTetherAlarm (ZebraBeacon? beacon, string? zFilterVirtualTetherAlarm) {
        // Local Java string for the tether-alarm filter; as with each filter wrapper, only the
        // beacon is passed to KeepAlive because the string handle is managed manually.
        IntPtr native_zFilterVirtualTetherAlarm = JNIEnv.NewString (zFilterVirtualTetherAlarm);
        try {
            JniArgumentValue* args = stackalloc JniArgumentValue [2];
            args [0] = new JniArgumentValue (beacon == null ? IntPtr.Zero : beacon.Handle);
            args [1] = new JniArgumentValue (native_zFilterVirtualTetherAlarm);
            return _members.InstanceMethods.InvokeVirtualBooleanMethod ("filterByVirtualTetherAlarm.(Lcom/zebra/scannercontrol/beacon/entities/ZebraBeacon;Ljava/lang/String;)Z", this, args);
        } finally {
            JNIEnv.DeleteLocalRef (native_zFilterVirtualTetherAlarm);
            GC.KeepAlive (beacon);
        }
    }

    /// <summary>
    /// Connector for getByteBinaryString, the only method here that takes a primitive and returns
    /// an array.
    /// </summary>
    static Delegate GetGetByteBinaryString_BHandler () {
        if (cb_getByteBinaryString_B == null)
            cb_getByteBinaryString_B = JNINativeWrapper.CreateDelegate (new _JniMarshal_PPB_L (n_GetByteBinaryString_B));
        return cb_getByteBinaryString_B;
    }

    /// <summary>
    /// Callback for a managed override: the Java byte arrives directly as an sbyte, so no handle
    /// conversion is needed for the argument.
    /// </summary>
    static IntPtr n_GetByteBinaryString_B (IntPtr jnienv, IntPtr native__this, sbyte byteToSplit) {
        var manager = global::Java.Lang.Object.GetObject<BeaconManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
        // The override's string array is copied into a new Java String array, and that local
        // reference is returned to Java as the method result; a null array becomes Java null.
        return JNIEnv.NewArray (manager.GetByteBinaryString (byteToSplit));
    }

    [Register ("getByteBinaryString", "(B)[Ljava/lang/String;", "GetGetByteBinaryString_BHandler")]
    public virtual unsafe string[]? GetByteBinaryString (sbyte byteToSplit) {
        JniArgumentValue* args = stackalloc JniArgumentValue [1];
        // A primitive argument is stored by value in the slot; there is no reference to free
        // afterwards, so this method has no finally block.
        args [0] = new JniArgumentValue (byteToSplit);
        var result = _members.InstanceMethods.InvokeVirtualObjectMethod ("getByteBinaryString.(B)[Ljava/lang/String;", this, args);
        // Copies the returned Java String array into a managed string[] and releases the local
        // reference; a null Java result gives null.
        return (string[]?) JNIEnv.GetArray (result.Handle, JniHandleOwnership.TransferLocalRef, typeof (string));
    }

    /// <summary>
    /// Static factory. Its empty connector means it has no callback and cannot be overridden from
    /// managed code.
    /// </summary>
    [Register ("getInstance", "(Landroid/content/Context;Lcom/zebra/scannercontrol/beacon/IDcsBeaconEvents;)Lcom/zebra/scannercontrol/beacon/BeaconManager;", "")]
    public static unsafe BeaconManager? GetInstance (Context? context, IDcsBeaconEvents? iDcsBeaconEvents) {
        try {
            JniArgumentValue* args = stackalloc JniArgumentValue [2];
            args [0] = new JniArgumentValue (context == null ? IntPtr.Zero : context.Handle);
            // The events interface is cast to Java.Lang.Object to reach its handle, so an
            // implementation that does not derive from Java.Lang.Object throws
            // InvalidCastException here.
            args [1] = new JniArgumentValue (iDcsBeaconEvents == null ? IntPtr.Zero : ((global::Java.Lang.Object) iDcsBeaconEvents).Handle);
            // Static call on the Java class with the context and listener handles; null arguments
            // reach Java as null.
            var result = _members.StaticMethods.InvokeObjectMethod ("getInstance.(Landroid/content/Context;Lcom/zebra/scannercontrol/beacon/IDcsBeaconEvents;)Lcom/zebra/scannercontrol/beacon/BeaconManager;", args);
            // Wraps the returned Java object, reusing an existing managed peer for it if one is
            // registered and otherwise creating one through the protected constructor; a null Java
            // result gives null.
            return global::Java.Lang.Object.GetObject<BeaconManager> (result.Handle, JniHandleOwnership.TransferLocalRef);
        } finally {
            // Keeps the context and listener wrappers alive for the whole static call so their
            // Java references stay valid.
            GC.KeepAlive (context);
            GC.KeepAlive (iDcsBeaconEvents);
        }
    }

    /// <summary>
    /// Connector for mapZConfigFileName, the first of five methods that take a scan-record byte
    /// array and return a string.
    /// </summary>
    static Delegate GetMapZConfigFileName_arrayBHandler () {
        if (cb_mapZConfigFileName_arrayB == null)
            cb_mapZConfigFileName_arrayB = JNINativeWrapper.CreateDelegate (new _JniMarshal_PPL_L (n_MapZConfigFileName_arrayB));
        return cb_mapZConfigFileName_arrayB;
    }

    /// <summary>
    /// Callback for a managed override taking a byte array; the array is copied across in both
    /// directions around the managed call.
    /// </summary>
    static IntPtr n_MapZConfigFileName_arrayB (IntPtr jnienv, IntPtr native__this, IntPtr native_scanRecord) {
        var manager = global::Java.Lang.Object.GetObject<BeaconManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
        // Makes a managed copy of the Java byte array; a Java null gives a null array.
        var scanRecord = (byte[]?) JNIEnv.GetArray (native_scanRecord, JniHandleOwnership.DoNotTransfer, typeof (byte));
        // The override's string is turned into a new local Java string that serves as the return
        // value; the Java caller's frame frees it.
        IntPtr result = JNIEnv.NewString (manager.MapZConfigFileName (scanRecord));
        // Writes any changes the override made to the managed copy back into the Java array, so
        // the Java caller sees in-place edits; skipped when the array is null.
        if (scanRecord != null)
            JNIEnv.CopyArray (scanRecord, native_scanRecord);
        return result;
    }

    /// <summary>
    /// Wraps mapZConfigFileName. The byte array is copied to Java, and after the call it is copied
    /// back.
    /// </summary>
    [Register ("mapZConfigFileName", "([B)Ljava/lang/String;", "GetMapZConfigFileName_arrayBHandler")]
    public virtual unsafe string? MapZConfigFileName (byte[]? scanRecord) {
        // Copies the managed scan record into a new Java byte array; for a record of length 31 the
        // Java array also has length 31. A null record gives a zero handle.
        IntPtr native_scanRecord = JNIEnv.NewArray (scanRecord);
        try {
            JniArgumentValue* args = stackalloc JniArgumentValue [1];
            args [0] = new JniArgumentValue (native_scanRecord);
            var result = _members.InstanceMethods.InvokeVirtualObjectMethod ("mapZConfigFileName.([B)Ljava/lang/String;", this, args);
            // Copies the returned Java string and frees its local reference; a null result gives
            // null.
            return JNIEnv.GetString (result.Handle, JniHandleOwnership.TransferLocalRef);
        } finally {
            // Only a non-null array has a Java copy to sync back and delete, so a null record
            // skips both steps.
            if (scanRecord != null) {
                // Copies the Java array's contents back into the caller's array before releasing
                // it, so any change Java made to scanRecord appears in the caller's buffer.
                JNIEnv.CopyArray (native_scanRecord, scanRecord);
                JNIEnv.DeleteLocalRef (native_scanRecord);
            }
            GC.KeepAlive (scanRecord);
        }
    }

    /// <summary>
    /// Connector for mapZManufactureDate; it takes the same byte-array argument and the same
    /// copy-back steps as the config file variant.
    /// </summary>
    static Delegate GetMapZManufactureDate_arrayBHandler () {
        if (cb_mapZManufactureDate_arrayB == null)
            cb_mapZManufactureDate_arrayB = JNINativeWrapper.CreateDelegate (new _JniMarshal_PPL_L (n_MapZManufactureDate_arrayB));
        return cb_mapZManufactureDate_arrayB;
    }

    static IntPtr n_MapZManufactureDate_arrayB (IntPtr jnienv, IntPtr native__this, IntPtr native_scanRecord) {
        var manager = global::Java.Lang.Object.GetObject<BeaconManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
        var scanRecord = (byte[]?) JNIEnv.GetArray (native_scanRecord, JniHandleOwnership.DoNotTransfer, typeof (byte));
        // Manufacture date comes back from the override as a managed string and goes to Java as a
        // new string reference.
        IntPtr result = JNIEnv.NewString (manager.MapZManufactureDate (scanRecord));
        if (scanRecord != null)
            JNIEnv.CopyArray (scanRecord, native_scanRecord);
        return result;
    }

    [Register ("mapZManufactureDate", "([B)Ljava/lang/String;", "GetMapZManufactureDate_arrayBHandler")]
    public virtual unsafe string? MapZManufactureDate (byte[]? scanRecord) {
        // Scan record copied into a fresh Java array, which is synced back and freed in the
        // finally block.
        IntPtr native_scanRecord = JNIEnv.NewArray (scanRecord);
        try {
            JniArgumentValue* args = stackalloc JniArgumentValue [1];
            args [0] = new JniArgumentValue (native_scanRecord);
            var result = _members.InstanceMethods.InvokeVirtualObjectMethod ("mapZManufactureDate.([B)Ljava/lang/String;", this, args);
            return JNIEnv.GetString (result.Handle, JniHandleOwnership.TransferLocalRef);
        } finally {
            if (scanRecord != null) {
                JNIEnv.CopyArray (native_scanRecord, scanRecord);
                JNIEnv.DeleteLocalRef (native_scanRecord);
            }
            GC.KeepAlive (scanRecord);
        }
    }

    /// <summary>
    /// Connector for mapZModelNo, another scan-record-to-string method.
    /// </summary>
    static Delegate GetMapZModelNo_arrayBHandler () {
        if (cb_mapZModelNo_arrayB == null)
            cb_mapZModelNo_arrayB = JNINativeWrapper.CreateDelegate (new _JniMarshal_PPL_L (n_MapZModelNo_arrayB));
        return cb_mapZModelNo_arrayB;
    }

    static IntPtr n_MapZModelNo_arrayB (IntPtr jnienv, IntPtr native__this, IntPtr native_scanRecord) {
        var manager = global::Java.Lang.Object.GetObject<BeaconManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
        var scanRecord = (byte[]?) JNIEnv.GetArray (native_scanRecord, JniHandleOwnership.DoNotTransfer, typeof (byte));
        // The result string is created before the copy-back, so changes to the array and the
        // return value both reach Java.
        IntPtr result = JNIEnv.NewString (manager.MapZModelNo (scanRecord));
        if (scanRecord != null)
            JNIEnv.CopyArray (scanRecord, native_scanRecord);
        return result;
    }

    [Register ("mapZModelNo", "([B)Ljava/lang/String;", "GetMapZModelNo_arrayBHandler")]
    public virtual unsafe string? MapZModelNo (byte[]? scanRecord) {
        // The Java method receives its own array, not the managed one; only the explicit copy in
        // the finally links them.
        IntPtr native_scanRecord = JNIEnv.NewArray (scanRecord);
        try {
            JniArgumentValue* args = stackalloc JniArgumentValue [1];
            args [0] = new JniArgumentValue (native_scanRecord);
            var result = _members.InstanceMethods.InvokeVirtualObjectMethod ("mapZModelNo.([B)Ljava/lang/String;", this, args);
            return JNIEnv.GetString (result.Handle, JniHandleOwnership.TransferLocalRef);
        } finally {
            if (scanRecord != null) {
                JNIEnv.CopyArray (native_scanRecord, scanRecord);
                JNIEnv.DeleteLocalRef (native_scanRecord);
            }
            GC.KeepAlive (scanRecord);
        }
    }

    /// <summary>
    /// Connector for mapZProductReleaseName, using the same one-object-in, object-out marshaller as
    /// the other mapZ methods.
    /// </summary>
    static Delegate GetMapZProductReleaseName_arrayBHandler () {
        if (cb_mapZProductReleaseName_arrayB == null)
            cb_mapZProductReleaseName_arrayB = JNINativeWrapper.CreateDelegate (new _JniMarshal_PPL_L (n_MapZProductReleaseName_arrayB));
        return cb_mapZProductReleaseName_arrayB;
    }

    static IntPtr n_MapZProductReleaseName_arrayB (IntPtr jnienv, IntPtr native__this, IntPtr native_scanRecord) {
        var manager = global::Java.Lang.Object.GetObject<BeaconManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
        var scanRecord = (byte[]?) JNIEnv.GetArray (native_scanRecord, JniHandleOwnership.DoNotTransfer, typeof (byte));
        // Converts the override's release name to a Java string handle for the return.
        IntPtr result = JNIEnv.NewString (manager.MapZProductReleaseName (scanRecord));
        if (scanRecord != null)
            JNIEnv.CopyArray (scanRecord, native_scanRecord);
        return result;
    }

    [Register ("mapZProductReleaseName", "([B)Ljava/lang/String;", "GetMapZProductReleaseName_arrayBHandler")]
    public virtual unsafe string? MapZProductReleaseName (byte[]? scanRecord) {
        // Same two-way array copy as the other mapZ wrappers; a caller reusing one buffer across
        // calls will see whatever Java left in it.
        IntPtr native_scanRecord = JNIEnv.NewArray (scanRecord);
        try {
            JniArgumentValue* args = stackalloc JniArgumentValue [1];
            args [0] = new JniArgumentValue (native_scanRecord);
            var result = _members.InstanceMethods.InvokeVirtualObjectMethod ("mapZProductReleaseName.([B)Ljava/lang/String;", this, args);
            return JNIEnv.GetString (result.Handle, JniHandleOwnership.TransferLocalRef);
        } finally {
            if (scanRecord != null) {
                JNIEnv.CopyArray (native_scanRecord, scanRecord);
                JNIEnv.DeleteLocalRef (native_scanRecord);
            }
            GC.KeepAlive (scanRecord);
        }
    }

    /// <summary>
    /// Connector for mapZSerialNo, the last string-returning scan-record method.
    /// </summary>
    static Delegate GetMapZSerialNo_arrayBHandler () {
        if (cb_mapZSerialNo_arrayB == null)
            cb_mapZSerialNo_arrayB = JNINativeWrapper.CreateDelegate (new _JniMarshal_PPL_L (n_MapZSerialNo_arrayB));
        return cb_mapZSerialNo_arrayB;
    }

    static IntPtr n_MapZSerialNo_arrayB (IntPtr jnienv, IntPtr native__this, IntPtr native_scanRecord) {
        var manager = global::Java.Lang.Object.GetObject<BeaconManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
        var scanRecord = (byte[]?) JNIEnv.GetArray (native_scanRecord, JniHandleOwnership.DoNotTransfer, typeof (byte));
        // Serial number result marshalled to Java before the array contents are written back.
        IntPtr result = JNIEnv.NewString (manager.MapZSerialNo (scanRecord));
        if (scanRecord != null)
            JNIEnv.CopyArray (scanRecord, native_scanRecord);
        return result;
    }

    [Register ("mapZSerialNo", "([B)Ljava/lang/String;", "GetMapZSerialNo_arrayBHandler")]
    public virtual unsafe string? MapZSerialNo (byte[]? scanRecord) {
        // Copies the scan record into Java for mapZSerialNo; the finally block restores the
        // two-way sync and frees the copy.
        IntPtr native_scanRecord = JNIEnv.NewArray (scanRecord);
        try {
            JniArgumentValue* args = stackalloc JniArgumentValue [1];
            args [0] = new JniArgumentValue (native_scanRecord);
            var result = _members.InstanceMethods.InvokeVirtualObjectMethod ("mapZSerialNo.([B)Ljava/lang/String;", this, args);
            return JNIEnv.GetString (result.Handle, JniHandleOwnership.TransferLocalRef);
        } finally {
            if (scanRecord != null) {
                JNIEnv.CopyArray (native_scanRecord, scanRecord);
                JNIEnv.DeleteLocalRef (native_scanRecord);
            }
            GC.KeepAlive (scanRecord);
        }
    }

    /// <summary>
    /// Connector for processBeaconData; a void marshaller is used because the Java method returns
    /// nothing.
    /// </summary>
    static Delegate GetProcessBeaconData_arrayBHandler () {
        if (cb_processBeaconData_arrayB == null)
            cb_processBeaconData_arrayB = JNINativeWrapper.CreateDelegate (new _JniMarshal_PPL_V (n_ProcessBeaconData_arrayB));
        return cb_processBeaconData_arrayB;
    }

    /// <summary>
    /// Callback for a managed override of ProcessBeaconData; it has no return value, so the array
    /// copy-back is its only output to Java.
    /// </summary>
    static void n_ProcessBeaconData_arrayB (IntPtr jnienv, IntPtr native__this, IntPtr native_scanRecord) {
        var manager = global::Java.Lang.Object.GetObject<BeaconManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
        var scanRecord = (byte[]?) JNIEnv.GetArray (native_scanRecord, JniHandleOwnership.DoNotTransfer, typeof (byte));
        // Dispatches through the virtual slot so the subclass's processing runs against the
        // managed copy of the record.
        manager.ProcessBeaconData (scanRecord);
        // Propagates edits made by the override back into the Java caller's array; skipped when
        // Java passed null.
        if (scanRecord != null)
            JNIEnv.CopyArray (scanRecord, native_scanRecord);
    }

    /// <summary>
    /// Hands a raw scan record to the Java processBeaconData method; whatever that method produces
    /// has to be observed through other members, since nothing comes back here except changes to
    /// the array.
    /// </summary>
    [Register ("processBeaconData", "([B)V", "GetProcessBeaconData_arrayBHandler")]
    public virtual unsafe void ProcessBeaconData (byte[]? scanRecord) {
        // Java array copy of the record, created before the try block so that the finally can
        // always sync and release it.
        IntPtr native_scanRecord = JNIEnv.NewArray (scanRecord);
        try {
            JniArgumentValue* args = stackalloc JniArgumentValue [1];
            args [0] = new JniArgumentValue (native_scanRecord);
            // Void call; like the other instance wrappers it dispatches virtually for a plain
            // instance and non-virtually for a managed subclass.
            _members.InstanceMethods.InvokeVirtualVoidMethod ("processBeaconData.([B)V", this, args);
        } finally {
            // For a non-null record, Java-side edits are copied back into the caller's array
            // before the local reference is deleted; for a null record neither step happens.
            if (scanRecord != null) {
                JNIEnv.CopyArray (native_scanRecord, scanRecord);
                JNIEnv.DeleteLocalRef (native_scanRecord);
            }
            GC.KeepAlive (scanRecord);
        }
    }
}
