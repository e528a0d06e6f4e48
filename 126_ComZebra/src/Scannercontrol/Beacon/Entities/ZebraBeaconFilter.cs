/*
 * Exposes a Java object of class com/zebra/scannercontrol/beacon/entities/ZebraBeaconFilter to
 * managed code as twelve getter and setter pairs: ten carry strings and two carry string-keyed
 * maps. The managed side holds no property values, only the JNI handle, so every read and write
 * crosses into the Java object through the shared _members table using a method name plus JNI
 * signature. Calls also run the other way: when Java invokes one of these methods on an instance
 * of a managed subclass, the runtime asks the matching Get…Handler for a cached delegate to an n_…
 * callback. That callback finds the managed object and calls the virtual method, so the subclass
 * override runs. An instance needs a valid handle, from either constructor, before any accessor is
 * called.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Android.Runtime;
using Java.Interop;

namespace Com.Zebra.Scannercontrol.Beacon.Entities {
    // Metadata.xml XPath class reference: path="/api/package[@name='com.zebra.scannercontrol.beacon.entities']/class[@name='ZebraBeaconFilter']"
    [Register ("com/zebra/scannercontrol/beacon/entities/ZebraBeaconFilter", DoNotGenerateAcw=true)]
    public class ZebraBeaconFilter : global::Java.Lang.Object {
        /// <summary>
        /// Shared by all instances: it binds the Java class name to this managed type and caches
        /// class and method lookups. Each accessor below finds its Java method here by a
        /// "name.signature" key, so a key that doesn't match the Java method exactly fails only at
        /// call time.
        /// </summary>
        static readonly JniPeerMembers _members = new XAPeerMembers ("com/zebra/scannercontrol/beacon/entities/ZebraBeaconFilter", typeof (ZebraBeaconFilter));

        /// <summary>
        /// Raw JNI class reference taken from the peer type in _members; it stays valid for as long
        /// as _members holds it.
        /// </summary>
        internal static IntPtr class_ref {
            get {
                return _members.JniPeerType.PeerReference.Handle;
            }
        }

        /// <summary>
        /// Hands the base Java.Lang.Object the same member table this class uses, so that lookups
        /// made through the base resolve against this Java class and not a parent class.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
        [global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
        public override global::Java.Interop.JniPeerMembers JniPeerMembers {
            get {
                return _members;
            }
        }

        /// <summary>
        /// Returns the same class handle as class_ref; the base type uses it, together with
        /// ThresholdType, to tell this bound type apart from a managed subclass of it.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
        [global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
        protected override IntPtr ThresholdClass {
            get { return _members.JniPeerType.PeerReference.Handle; }
        }

        /// <summary>
        /// The managed type registered with _members; for a subclass instance, GetType() differs
        /// from this value.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
        [global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
        protected override global::System.Type ThresholdType {
            get { return _members.ManagedPeerType; }
        }

        /// <summary>
        /// Wraps a Java object that already exists, for example one handed back by a Java method;
        /// transfer decides whether this wrapper takes over the incoming reference or makes its
        /// own.
        /// </summary>
        protected ZebraBeaconFilter (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

        // Metadata.xml XPath constructor reference: path="/api/package[@name='com.zebra.scannercontrol.beacon.entities']/class[@name='ZebraBeaconFilter']/constructor[@name='ZebraBeaconFilter' and count(parameter)=0]"
        [Register (".ctor", "()V", "")]
        public unsafe ZebraBeaconFilter () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
        {
            // The base constructor ran with IntPtr.Zero, so a non-zero handle here means a peer
            // was attached during base construction; creating a second Java object would orphan
            // it, so construction stops.
            if (((global::Java.Lang.Object) this).Handle != IntPtr.Zero)
                return;

            try {
                // Passing the runtime type lets a managed subclass get an instance of its own Java
                // counterpart class instead of the plain Java class; "()V" picks the Java
                // constructor that takes no arguments.
                var __r = _members.InstanceMethods.StartCreateInstance ("()V", ((object) this).GetType (), null);
                // The new local reference becomes owned by this object. The handle must be set
                // before the Java constructor runs, so that any callback made during construction
                // can map native__this back to this instance.
                SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
                // Runs the Java no-argument constructor on the object allocated above; until it
                // returns, the Java fields behind the getters are not initialised.
                _members.InstanceMethods.FinishCreateInstance ("()V", this, null);
            } finally {
            }
        }

        /// <summary>
        /// Delegate cache for the Java-to-managed getzBatteryChargeStatus callback; it stays null
        /// until the runtime first asks for the handler.
        /// </summary>
        static Delegate? cb_getzBatteryChargeStatus;
#pragma warning disable 0169
        /// <summary>
        /// Named in the Register attribute on GetzBatteryChargeStatus; the runtime calls it when a
        /// managed subclass's Java counterpart needs a native target for that method.
        /// </summary>
        static Delegate GetGetzBatteryChargeStatusHandler ()
        {
            // Wrapping n_GetzBatteryChargeStatus through JNINativeWrapper routes managed
            // exceptions thrown by the callback through the runtime's handling instead of letting
            // them cross the native boundary unmanaged; the delegate is built once and reused.
            if (cb_getzBatteryChargeStatus == null)
                cb_getzBatteryChargeStatus = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetzBatteryChargeStatus);
            return cb_getzBatteryChargeStatus;
        }

        /// <summary>
        /// Entered from Java with the JNI environment and a reference to the Java object; it
        /// returns a reference that Java receives as the method's result.
        /// </summary>
        static IntPtr n_GetzBatteryChargeStatus (IntPtr jnienv, IntPtr native__this)
        {
            // DoNotTransfer because native__this belongs to the Java caller's frame; this call
            // only looks up, or creates, the managed wrapper for it.
            global::Com.Zebra.Scannercontrol.Beacon.Entities.ZebraBeaconFilter __this = global::Java.Lang.Object.GetObject<global::Com.Zebra.Scannercontrol.Beacon.Entities.ZebraBeaconFilter> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
            // The virtual call lets an override in a subclass supply the value. NewString turns
            // the managed string into a new Java string reference; a null result becomes
            // IntPtr.Zero, which Java sees as null.
            return JNIEnv.NewString (__this.GetzBatteryChargeStatus ());
        }
#pragma warning restore 0169

        // Metadata.xml XPath method reference: path="/api/package[@name='com.zebra.scannercontrol.beacon.entities']/class[@name='ZebraBeaconFilter']/method[@name='getzBatteryChargeStatus' and count(parameter)=0]"
        [Register ("getzBatteryChargeStatus", "()Ljava/lang/String;", "GetGetzBatteryChargeStatusHandler")]
        public virtual unsafe string? GetzBatteryChargeStatus ()
        {
            try {
                // The key is the Java method name, a dot, and its JNI descriptor:
                // "()Ljava/lang/String;" means no parameters and a java.lang.String result. A null
                // argument list matches the empty parameter list.
                var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod ("getzBatteryChargeStatus.()Ljava/lang/String;", this, null);
                // TransferLocalRef makes GetString release the returned local reference once it
                // has read the characters; a Java null comes back as handle zero and yields null
                // here, so callers must handle a null string.
                return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
            } finally {
            }
        }

        /// <summary>
        /// Delegate cache for the map-returning getzBatteryPercentage callback, filled on first use
        /// like the other cb_ fields.
        /// </summary>
        static Delegate? cb_getzBatteryPercentage;
#pragma warning disable 0169
        /// <summary>
        /// Referenced by name from the Register attribute on GetzBatteryPercentage and used only
        /// when Java needs to call into a managed override.
        /// </summary>
        static Delegate GetGetzBatteryPercentageHandler ()
        {
            if (cb_getzBatteryPercentage == null)
                cb_getzBatteryPercentage = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetzBatteryPercentage);
            return cb_getzBatteryPercentage;
        }

        /// <summary>
        /// Same entry path as the string callbacks, but the result is a Java map reference and not
        /// a string.
        /// </summary>
        static IntPtr n_GetzBatteryPercentage (IntPtr jnienv, IntPtr native__this)
        {
            global::Com.Zebra.Scannercontrol.Beacon.Entities.ZebraBeaconFilter __this = global::Java.Lang.Object.GetObject<global::Com.Zebra.Scannercontrol.Beacon.Entities.ZebraBeaconFilter> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
            // ToLocalJniHandle turns whatever IDictionary the override returns into a local Java
            // map reference for the return value; a null dictionary becomes a zero handle, which
            // Java reads as null.
            return JavaDictionary<string, global::Java.Lang.Integer>.ToLocalJniHandle (__this.GetzBatteryPercentage ());
        }
#pragma warning restore 0169

        // Metadata.xml XPath method reference: path="/api/package[@name='com.zebra.scannercontrol.beacon.entities']/class[@name='ZebraBeaconFilter']/method[@name='getzBatteryPercentage' and count(parameter)=0]"
        [Register ("getzBatteryPercentage", "()Ljava/util/HashMap;", "GetGetzBatteryPercentageHandler")]
        public virtual unsafe global::System.Collections.Generic.IDictionary<string, global::Java.Lang.Integer>? GetzBatteryPercentage ()
        {
            try {
                // The descriptor names java.util.HashMap, not java.util.Map, so it must match the
                // Java declaration exactly or the lookup fails when this line runs.
                var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod ("getzBatteryPercentage.()Ljava/util/HashMap;", this, null);
                // FromJniHandle wraps the returned map as a dictionary keyed by string with
                // Java.Lang.Integer values, taking ownership of the local reference; values are
                // Java Integer objects, so reading a number needs a conversion such as IntValue().
                return JavaDictionary<string, global::Java.Lang.Integer>.FromJniHandle (__rm.Handle, JniHandleOwnership.TransferLocalRef);
            } finally {
            }
        }

        /// <summary>
        /// Callback cache for getzConfigFileName, null until the runtime asks for it.
        /// </summary>
        static Delegate? cb_getzConfigFileName;
#pragma warning disable 0169
        /// <summary>
        /// Handler looked up by name from the Register attribute on GetzConfigFileName.
        /// </summary>
        static Delegate GetGetzConfigFileNameHandler ()
        {
            if (cb_getzConfigFileName == null)
                cb_getzConfigFileName = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetzConfigFileName);
            return cb_getzConfigFileName;
        }

        /// <summary>
        /// Forwards a Java call for getzConfigFileName to the managed instance's virtual
        /// GetzConfigFileName.
        /// </summary>
        static IntPtr n_GetzConfigFileName (IntPtr jnienv, IntPtr native__this)
        {
            global::Com.Zebra.Scannercontrol.Beacon.Entities.ZebraBeaconFilter __this = global::Java.Lang.Object.GetObject<global::Com.Zebra.Scannercontrol.Beacon.Entities.ZebraBeaconFilter> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
            // The reference returned to Java is a new local reference; JNI releases it when this
            // native frame returns to Java.
            return JNIEnv.NewString (__this.GetzConfigFileName ());
        }
#pragma warning restore 0169

        // Metadata.xml XPath method reference: path="/api/package[@name='com.zebra.scannercontrol.beacon.entities']/class[@name='ZebraBeaconFilter']/method[@name='getzConfigFileName' and count(parameter)=0]"
        [Register ("getzConfigFileName", "()Ljava/lang/String;", "GetGetzConfigFileNameHandler")]
        public virtual unsafe string? GetzConfigFileName ()
        {
            try {
                // For example, if the Java method returns the string "A1", the call yields a local
                // reference to it, and the next line reads "A1" and releases that reference.
                var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod ("getzConfigFileName.()Ljava/lang/String;", this, null);
                return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
            } finally {
            }
        }

        /// <summary>
        /// Callback cache for getzConnected; each Java method that can be overridden keeps its own
        /// field, so creating one delegate doesn't affect the others.
        /// </summary>
        static Delegate? cb_getzConnected;
#pragma warning disable 0169
        /// <summary>
        /// Handler named by the Register attribute on GetzConnected.
        /// </summary>
        static Delegate GetGetzConnectedHandler ()
        {
            if (cb_getzConnected == null)
                cb_getzConnected = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetzConnected);
            return cb_getzConnected;
        }

        /// <summary>
        /// Reached only when the Java object behind native__this is a managed subclass's
        /// counterpart that routes getzConnected to managed code.
        /// </summary>
        static IntPtr n_GetzConnected (IntPtr jnienv, IntPtr native__this)
        {
            global::Com.Zebra.Scannercontrol.Beacon.Entities.ZebraBeaconFilter __this = global::Java.Lang.Object.GetObject<global::Com.Zebra.Scannercontrol.Beacon.Entities.ZebraBeaconFilter> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
            // Whatever string GetzConnected returns, including one from an override, is what the
            // Java caller sees.
            return JNIEnv.NewString (__this.GetzConnected ());
        }
#pragma warning restore 0169

        // Metadata.xml XPath method reference: path="/api/package[@name='com.zebra.scannercontrol.beacon.entities']/class[@name='ZebraBeaconFilter']/method[@name='getzConnected' and count(parameter)=0]"
        [Register ("getzConnected", "()Ljava/lang/String;", "GetGetzConnectedHandler")]
        public virtual unsafe string? GetzConnected ()
        {
            try {
                // Because the lookup goes through _members for this declaring type, a subclass
                // that calls base.GetzConnected() reaches the Java implementation and not its own
                // override, so the call does not loop back into managed code.
                var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod ("getzConnected.()Ljava/lang/String;", this, null);
                // The value is a string, not a bool; callers compare or parse its text themselves.
                return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
            } finally {
            }
        }

        /// <summary>
        /// Callback cache for getzDateOfManufacture, the second of the two map-valued getters.
        /// </summary>
        static Delegate? cb_getzDateOfManufacture;
#pragma warning disable 0169
        /// <summary>
        /// Handler named from the Register attribute on GetzDateOfManufacture.
        /// </summary>
        static Delegate GetGetzDateOfManufactureHandler ()
        {
            if (cb_getzDateOfManufacture == null)
                cb_getzDateOfManufacture = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetzDateOfManufacture);
            return cb_getzDateOfManufacture;
        }

        /// <summary>
        /// Gives Java a managed override's map result for getzDateOfManufacture.
        /// </summary>
        static IntPtr n_GetzDateOfManufacture (IntPtr jnienv, IntPtr native__this)
        {
            global::Com.Zebra.Scannercontrol.Beacon.Entities.ZebraBeaconFilter __this = global::Java.Lang.Object.GetObject<global::Com.Zebra.Scannercontrol.Beacon.Entities.ZebraBeaconFilter> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
            // Keys and values are both strings here, unlike the Integer values of the battery
            // percentage map, so the JavaDictionary type arguments must match per property.
            return JavaDictionary<string, string>.ToLocalJniHandle (__this.GetzDateOfManufacture ());
        }
#pragma warning restore 0169

        // Metadata.xml XPath method reference: path="/api/package[@name='com.zebra.scannercontrol.beacon.entities']/class[@name='ZebraBeaconFilter']/method[@name='getzDateOfManufacture' and count(parameter)=0]"
        [Register ("getzDateOfManufacture", "()Ljava/util/HashMap;", "GetGetzDateOfManufactureHandler")]
        public virtual unsafe global::System.Collections.Generic.IDictionary<string, string>? GetzDateOfManufacture ()
        {
            try {
                // JNI descriptors carry no generic arguments, so the key and value types are fixed
                // only by the managed return type.
                var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod ("getzDateOfManufacture.()Ljava/util/HashMap;", this, null);
                // Wraps the Java map and takes over its local reference; a Java null gives a null
                // dictionary.
                return JavaDictionary<string, string>.FromJniHandle (__rm.Handle, JniHandleOwnership.TransferLocalRef);
            } finally {
            }
        }

        /// <summary>
        /// Callback cache for getzInCradle.
        /// </summary>
        static Delegate? cb_getzInCradle;
#pragma warning disable 0169
        /// <summary>
        /// Handler named by the Register attribute on GetzInCradle.
        /// </summary>
        static Delegate GetGetzInCradleHandler ()
        {
            if (cb_getzInCradle == null)
                cb_getzInCradle = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetzInCradle);
            return cb_getzInCradle;
        }

        /// <summary>
        /// Java-to-managed path for getzInCradle, used only for managed subclass instances.
        /// </summary>
        static IntPtr n_GetzInCradle (IntPtr jnienv, IntPtr native__this)
        {
            global::Com.Zebra.Scannercontrol.Beacon.Entities.ZebraBeaconFilter __this = global::Java.Lang.Object.GetObject<global::Com.Zebra.Scannercontrol.Beacon.Entities.ZebraBeaconFilter> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
            // A null string from the override goes back to Java as a null reference.
            return JNIEnv.NewString (__this.GetzInCradle ());
        }
#pragma warning restore 0169

        // Metadata.xml XPath method reference: path="/api/package[@name='com.zebra.scannercontrol.beacon.entities']/class[@name='ZebraBeaconFilter']/method[@name='getzInCradle' and count(parameter)=0]"
        [Register ("getzInCradle", "()Ljava/lang/String;", "GetGetzInCradleHandler")]
        public virtual unsafe string? GetzInCradle ()
        {
            try {
                // Same pattern as the other string getters: an object-returning virtual call on
                // this instance with no arguments.
                var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod ("getzInCradle.()Ljava/lang/String;", this, null);
                // The string's text is read before the local reference is released, so the managed
                // string does not depend on that reference afterwards.
                return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
            } finally {
            }
        }

        /// <summary>
        /// Callback cache for getzInMotion.
        /// </summary>
        static Delegate? cb_getzInMotion;
#pragma warning disable 0169
        /// <summary>
        /// Handler named by the Register attribute on GetzInMotion.
        /// </summary>
        static Delegate GetGetzInMotionHandler ()
        {
            if (cb_getzInMotion == null)
                cb_getzInMotion = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetzInMotion);
            return cb_getzInMotion;
        }

        /// <summary>
        /// Forwards Java's getzInMotion to the managed virtual method.
        /// </summary>
        static IntPtr n_GetzInMotion (IntPtr jnienv, IntPtr native__this)
        {
            global::Com.Zebra.Scannercontrol.Beacon.Entities.ZebraBeaconFilter __this = global::Java.Lang.Object.GetObject<global::Com.Zebra.Scannercontrol.Beacon.Entities.ZebraBeaconFilter> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
            // The managed result is turned into a fresh Java string for the return value.
            return JNIEnv.NewString (__this.GetzInMotion ());
        }
#pragma warning restore 0169

        // Metadata.xml XPath method reference: path="/api/package[@name='com.zebra.scannercontrol.beacon.entities']/class[@name='ZebraBeaconFilter']/method[@name='getzInMotion' and count(parameter)=0]"
        [Register ("getzInMotion", "()Ljava/lang/String;", "GetGetzInMotionHandler")]
        public virtual unsafe string? GetzInMotion ()
        {
            try {
                // A descriptor that doesn't match what the Java class declares would make this
                // lookup throw.
                var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod ("getzInMotion.()Ljava/lang/String;", this, null);
                // Returns null when the Java field or method result is null.
                return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
            } finally {
            }
        }

        /// <summary>
        /// Callback cache for getzModelNumber.
        /// </summary>
        static Delegate? cb_getzModelNumber;
#pragma warning disable 0169
        /// <summary>
        /// Handler named by the Register attribute on GetzModelNumber.
        /// </summary>
        static Delegate GetGetzModelNumberHandler ()
        {
            if (cb_getzModelNumber == null)
                cb_getzModelNumber = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetzModelNumber);
            return cb_getzModelNumber;
        }

        /// <summary>
        /// Java-to-managed bridge for getzModelNumber.
        /// </summary>
        static IntPtr n_GetzModelNumber (IntPtr jnienv, IntPtr native__this)
        {
            global::Com.Zebra.Scannercontrol.Beacon.Entities.ZebraBeaconFilter __this = global::Java.Lang.Object.GetObject<global::Com.Zebra.Scannercontrol.Beacon.Entities.ZebraBeaconFilter> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
            // The value is text even though the name says number; no numeric conversion happens on
            // either side.
            return JNIEnv.NewString (__this.GetzModelNumber ());
        }
#pragma warning restore 0169

        // Metadata.xml XPath method reference: path="/api/package[@name='com.zebra.scannercontrol.beacon.entities']/class[@name='ZebraBeaconFilter']/method[@name='getzModelNumber' and count(parameter)=0]"
        [Register ("getzModelNumber", "()Ljava/lang/String;", "GetGetzModelNumberHandler")]
        public virtual unsafe string? GetzModelNumber ()
        {
            try {
                // The Java method takes no arguments, so no argument buffer is needed.
                var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod ("getzModelNumber.()Ljava/lang/String;", this, null);
                // Ownership of the returned local reference passes to GetString, which frees it.
                return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
            } finally {
            }
        }

        /// <summary>
        /// Callback cache for getzProductReleaseName.
        /// </summary>
        static Delegate? cb_getzProductReleaseName;
#pragma warning disable 0169
        /// <summary>
        /// Handler named by the Register attribute on GetzProductReleaseName.
        /// </summary>
        static Delegate GetGetzProductReleaseNameHandler ()
        {
            if (cb_getzProductReleaseName == null)
                cb_getzProductReleaseName = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetzProductReleaseName);
            return cb_getzProductReleaseName;
        }

        /// <summary>
        /// Forwards Java's getzProductReleaseName call to the managed instance.
        /// </summary>
        static IntPtr n_GetzProductReleaseName (IntPtr jnienv, IntPtr native__this)
        {
            global::Com.Zebra.Scannercontrol.Beacon.Entities.ZebraBeaconFilter __this = global::Java.Lang.Object.GetObject<global::Com.Zebra.Scannercontrol.Beacon.Entities.ZebraBeaconFilter> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
            // The returned reference is local to this native frame.
            return JNIEnv.NewString (__this.GetzProductReleaseName ());
        }
#pragma warning restore 0169

        // Metadata.xml XPath method reference: path="/api/package[@name='com.zebra.scannercontrol.beacon.entities']/class[@name='ZebraBeaconFilter']/method[@name='getzProductReleaseName' and count(parameter)=0]"
        [Register ("getzProductReleaseName", "()Ljava/lang/String;", "GetGetzProductReleaseNameHandler")]
        public virtual unsafe string? GetzProductReleaseName ()
        {
            try {
                // Reads the value held by the Java object; nothing is cached on the managed side,
                // so each call crosses JNI again.
                var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod ("getzProductReleaseName.()Ljava/lang/String;", this, null);
                // A Java null gives null.
                return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
            } finally {
            }
        }

        /// <summary>
        /// Callback cache for getzRSSIPowerReference.
        /// </summary>
        static Delegate? cb_getzRSSIPowerReference;
#pragma warning disable 0169
        /// <summary>
        /// Handler named by the Register attribute on GetzRSSIPowerReference.
        /// </summary>
        static Delegate GetGetzRSSIPowerReferenceHandler ()
        {
            if (cb_getzRSSIPowerReference == null)
                cb_getzRSSIPowerReference = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetzRSSIPowerReference);
            return cb_getzRSSIPowerReference;
        }

        /// <summary>
        /// Bridges Java's getzRSSIPowerReference to the managed virtual method.
        /// </summary>
        static IntPtr n_GetzRSSIPowerReference (IntPtr jnienv, IntPtr native__this)
        {
            global::Com.Zebra.Scannercontrol.Beacon.Entities.ZebraBeaconFilter __this = global::Java.Lang.Object.GetObject<global::Com.Zebra.Scannercontrol.Beacon.Entities.ZebraBeaconFilter> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
            // Passed as a string; the code doesn't parse any numeric content.
            return JNIEnv.NewString (__this.GetzRSSIPowerReference ());
        }
#pragma warning restore 0169

        // Metadata.xml XPath method reference: path="/api/package[@name='com.zebra.scannercontrol.beacon.entities']/class[@name='ZebraBeaconFilter']/method[@name='getzRSSIPowerReference' and count(parameter)=0]"
        [Register ("getzRSSIPowerReference", "()Ljava/lang/String;", "GetGetzRSSIPowerReferenceHandler")]
        public virtual unsafe string? GetzRSSIPowerReference ()
        {
            try {
                // No parameters, string result.
                var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod ("getzRSSIPowerReference.()Ljava/lang/String;", this, null);
                // The local reference is released after the text is read.
                return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
            } finally {
            }
        }

        /// <summary>
        /// Callback cache for getzSerialNumber.
        /// </summary>
        static Delegate? cb_getzSerialNumber;
#pragma warning disable 0169
        /// <summary>
        /// Handler named by the Register attribute on GetzSerialNumber.
        /// </summary>
        static Delegate GetGetzSerialNumberHandler ()
        {
            if (cb_getzSerialNumber == null)
                cb_getzSerialNumber = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetzSerialNumber);
            return cb_getzSerialNumber;
        }

        /// <summary>
        /// Java-to-managed path for getzSerialNumber.
        /// </summary>
        static IntPtr n_GetzSerialNumber (IntPtr jnienv, IntPtr native__this)
        {
            global::Com.Zebra.Scannercontrol.Beacon.Entities.ZebraBeaconFilter __this = global::Java.Lang.Object.GetObject<global::Com.Zebra.Scannercontrol.Beacon.Entities.ZebraBeaconFilter> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
            // Goes back to Java as a new string reference, or a null reference for null.
            return JNIEnv.NewString (__this.GetzSerialNumber ());
        }
#pragma warning restore 0169

        // Metadata.xml XPath method reference: path="/api/package[@name='com.zebra.scannercontrol.beacon.entities']/class[@name='ZebraBeaconFilter']/method[@name='getzSerialNumber' and count(parameter)=0]"
        [Register ("getzSerialNumber", "()Ljava/lang/String;", "GetGetzSerialNumberHandler")]
        public virtual unsafe string? GetzSerialNumber ()
        {
            try {
                // Each call reads the current Java value, so a change made from Java shows up on
                // the next read.
                var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod ("getzSerialNumber.()Ljava/lang/String;", this, null);
                // Null when the Java side returns null.
                return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
            } finally {
            }
        }

        /// <summary>
        /// Callback cache for getzVirtualTetherAlarm, the last of the getter callbacks.
        /// </summary>
        static Delegate? cb_getzVirtualTetherAlarm;
#pragma warning disable 0169
        /// <summary>
        /// Handler named by the Register attribute on GetzVirtualTetherAlarm.
        /// </summary>
        static Delegate GetGetzVirtualTetherAlarmHandler ()
        {
            if (cb_getzVirtualTetherAlarm == null)
                cb_getzVirtualTetherAlarm = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetzVirtualTetherAlarm);
            return cb_getzVirtualTetherAlarm;
        }

        /// <summary>
        /// Forwards Java's getzVirtualTetherAlarm to the managed instance.
        /// </summary>
        static IntPtr n_GetzVirtualTetherAlarm (IntPtr jnienv, IntPtr native__this)
        {
            global::Com.Zebra.Scannercontrol.Beacon.Entities.ZebraBeaconFilter __this = global::Java.Lang.Object.GetObject<global::Com.Zebra.Scannercontrol.Beacon.Entities.ZebraBeaconFilter> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
            // The override's string becomes the Java return value.
            return JNIEnv.NewString (__this.GetzVirtualTetherAlarm ());
        }
#pragma warning restore 0169

        // Metadata.xml XPath method reference: path="/api/package[@name='com.zebra.scannercontrol.beacon.entities']/class[@name='ZebraBeaconFilter']/method[@name='getzVirtualTetherAlarm' and count(parameter)=0]"
        [Register ("getzVirtualTetherAlarm", "()Ljava/lang/String;", "GetGetzVirtualTetherAlarmHandler")]
        public virtual unsafe string? GetzVirtualTetherAlarm ()
        {
            try {
                // Same no-argument, string-returning lookup used by the other string getters.
                var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod ("getzVirtualTetherAlarm.()Ljava/lang/String;", this, null);
                // Frees the local reference after copying the characters.
                return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
            } finally {
            }
        }

        /// <summary>
        /// Cache for the setter callback; its name carries the Java parameter type so it stays
        /// distinct from the getter's cache.
        /// </summary>
        static Delegate? cb_setzBatteryChargeStatus_Ljava_lang_String_;
#pragma warning disable 0169
        /// <summary>
        /// Named by the Register attribute on SetzBatteryChargeStatus; the delegate takes a Java
        /// object argument and returns nothing.
        /// </summary>
        static Delegate GetSetzBatteryChargeStatus_Ljava_lang_String_Handler ()
        {
            if (cb_setzBatteryChargeStatus_Ljava_lang_String_ == null)
                cb_setzBatteryChargeStatus_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SetzBatteryChargeStatus_Ljava_lang_String_);
            return cb_setzBatteryChargeStatus_Ljava_lang_String_;
        }

        /// <summary>
        /// Called from Java with the string argument as a reference owned by the Java caller.
        /// </summary>
        static void n_SetzBatteryChargeStatus_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_zBatteryChargeStatus)
        {
            global::Com.Zebra.Scannercontrol.Beacon.Entities.ZebraBeaconFilter __this = global::Java.Lang.Object.GetObject<global::Com.Zebra.Scannercontrol.Beacon.Entities.ZebraBeaconFilter> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
            // DoNotTransfer because the argument reference belongs to the caller; the
            // null-forgiving operator does not stop a null Java argument from arriving here as
            // null.
            string? p0 = JNIEnv.GetString (native_zBatteryChargeStatus, JniHandleOwnership.DoNotTransfer)!;
            // The virtual call lets a subclass override handle or change the value before it
            // reaches the Java object.
            __this.SetzBatteryChargeStatus (p0);
        }
#pragma warning restore 0169

        // Metadata.xml XPath method reference: path="/api/package[@name='com.zebra.scannercontrol.beacon.entities']/class[@name='ZebraBeaconFilter']/method[@name='setzBatteryChargeStatus' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
        [Register ("setzBatteryChargeStatus", "(Ljava/lang/String;)V", "GetSetzBatteryChargeStatus_Ljava_lang_String_Handler")]
        public virtual unsafe void SetzBatteryChargeStatus (string? zBatteryChargeStatus)
        {
            // Creates a new Java string local reference for the argument, or a zero handle when
            // the value is null, which Java receives as null.
            IntPtr native_zBatteryChargeStatus = JNIEnv.NewString (zBatteryChargeStatus);
            try {
                // A one-slot argument buffer on the stack; the slot count must equal the number of
                // parameters in the descriptor.
                var __args = stackalloc JniArgumentValue [1];
                __args [0] = new JniArgumentValue (native_zBatteryChargeStatus);
                // "(Ljava/lang/String;)V" means one java.lang.String parameter and a void result.
                _members.InstanceMethods.InvokeVirtualVoidMethod ("setzBatteryChargeStatus.(Ljava/lang/String;)V", this, __args);
            } finally {
                // Runs even if the Java call throws, so the local reference table does not fill up
                // when a setter is called repeatedly in a long-running native frame.
                JNIEnv.DeleteLocalRef (native_zBatteryChargeStatus);
            }
        }

        /// <summary>
        /// Cache for the map setter's Java-to-managed callback.
        /// </summary>
        static Delegate? cb_setzBatteryPercentage_Ljava_util_HashMap_;
#pragma warning disable 0169
        /// <summary>
        /// Named by the Register attribute on SetzBatteryPercentage.
        /// </summary>
        static Delegate GetSetzBatteryPercentage_Ljava_util_HashMap_Handler ()
        {
            if (cb_setzBatteryPercentage_Ljava_util_HashMap_ == null)
                cb_setzBatteryPercentage_Ljava_util_HashMap_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SetzBatteryPercentage_Ljava_util_HashMap_);
            return cb_setzBatteryPercentage_Ljava_util_HashMap_;
        }

        /// <summary>
        /// Receives a Java HashMap reference from a Java caller.
        /// </summary>
        static void n_SetzBatteryPercentage_Ljava_util_HashMap_ (IntPtr jnienv, IntPtr native__this, IntPtr native_zBatteryPercentage)
        {
            global::Com.Zebra.Scannercontrol.Beacon.Entities.ZebraBeaconFilter __this = global::Java.Lang.Object.GetObject<global::Com.Zebra.Scannercontrol.Beacon.Entities.ZebraBeaconFilter> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
            // Wraps the caller's map without taking over its reference; a Java null gives a null
            // dictionary.
            global::System.Collections.Generic.IDictionary<string, global::Java.Lang.Integer>? p0 = JavaDictionary<string, global::Java.Lang.Integer>.FromJniHandle (native_zBatteryPercentage, JniHandleOwnership.DoNotTransfer);
            // An override receives the wrapped map, so it sees the Java caller's map and not a
            // copy made here.
            __this.SetzBatteryPercentage (p0);
        }
#pragma warning restore 0169

        // Metadata.xml XPath method reference: path="/api/package[@name='com.zebra.scannercontrol.beacon.entities']/class[@name='ZebraBeaconFilter']/method[@name='setzBatteryPercentage' and count(parameter)=1 and parameter[1][@type='java.util.HashMap&lt;java.lang.String, java.lang.Integer&gt;']]"
        [Register ("setzBatteryPercentage", "(Ljava/util/HashMap;)V", "GetSetzBatteryPercentage_Ljava_util_HashMap_Handler")]
        public virtual unsafe void SetzBatteryPercentage (global::System.Collections.Generic.IDictionary<string, global::Java.Lang.Integer>? zBatteryPercentage)
        {
            // Converts the managed dictionary into a local Java map reference for the call; null
            // becomes a zero handle.
            IntPtr native_zBatteryPercentage = JavaDictionary<string, global::Java.Lang.Integer>.ToLocalJniHandle (zBatteryPercentage);
            try {
                var __args = stackalloc JniArgumentValue [1];
                __args [0] = new JniArgumentValue (native_zBatteryPercentage);
                // The descriptor takes a java.util.HashMap, so the local reference must point to a
                // HashMap-compatible object.
                _members.InstanceMethods.InvokeVirtualVoidMethod ("setzBatteryPercentage.(Ljava/util/HashMap;)V", this, __args);
            } finally {
                // Frees the local reference even when the Java call throws.
                JNIEnv.DeleteLocalRef (native_zBatteryPercentage);
                // Keeps the managed dictionary reachable until the Java call has finished, so a
                // Java peer it owns is not collected while its handle is still in use.
                GC.KeepAlive (zBatteryPercentage!);
            }
        }

        /// <summary>
        /// Cache for the setzConfigFileName callback.
        /// </summary>
        static Delegate? cb_setzConfigFileName_Ljava_lang_String_;
#pragma warning disable 0169
        /// <summary>
        /// Named by the Register attribute on SetzConfigFileName.
        /// </summary>
        static Delegate GetSetzConfigFileName_Ljava_lang_String_Handler ()
        {
            if (cb_setzConfigFileName_Ljava_lang_String_ == null)
                cb_setzConfigFileName_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SetzConfigFileName_Ljava_lang_String_);
            return cb_setzConfigFileName_Ljava_lang_String_;
        }

        /// <summary>
        /// Java-to-managed path for setzConfigFileName.
        /// </summary>
        static void n_SetzConfigFileName_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_zConfigFileName)
        {
            global::Com.Zebra.Scannercontrol.Beacon.Entities.ZebraBeaconFilter __this = global::Java.Lang.Object.GetObject<global::Com.Zebra.Scannercontrol.Beacon.Entities.ZebraBeaconFilter> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
            // Reads the caller's string without taking over its reference.
            string? p0 = JNIEnv.GetString (native_zConfigFileName, JniHandleOwnership.DoNotTransfer)!;
            // Dispatches to the virtual method, so a managed override sees the value.
            __this.SetzConfigFileName (p0);
        }
#pragma warning restore 0169

        // Metadata.xml XPath method reference: path="/api/package[@name='com.zebra.scannercontrol.beacon.entities']/class[@name='ZebraBeaconFilter']/method[@name='setzConfigFileName' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
        [Register ("setzConfigFileName", "(Ljava/lang/String;)V", "GetSetzConfigFileName_Ljava_lang_String_Handler")]
        public virtual unsafe void SetzConfigFileName (string? zConfigFileName)
        {
            // A null file name reaches Java as null, not as an empty string.
            IntPtr native_zConfigFileName = JNIEnv.NewString (zConfigFileName);
            try {
                var __args = stackalloc JniArgumentValue [1];
                __args [0] = new JniArgumentValue (native_zConfigFileName);
                // One string argument and no result, matching the Java declaration.
                _members.InstanceMethods.InvokeVirtualVoidMethod ("setzConfigFileName.(Ljava/lang/String;)V", this, __args);
            } finally {
                // No GC.KeepAlive is needed here, because the Java string was created in this
                // method and is independent of the managed string.
                JNIEnv.DeleteLocalRef (native_zConfigFileName);
            }
        }

        /// <summary>
        /// Cache for the setzConnected callback.
        /// </summary>
        static Delegate? cb_setzConnected_Ljava_lang_String_;
#pragma warning disable 0169
        /// <summary>
        /// Named by the Register attribute on SetzConnected.
        /// </summary>
        static Delegate GetSetzConnected_Ljava_lang_String_Handler ()
        {
            if (cb_setzConnected_Ljava_lang_String_ == null)
                cb_setzConnected_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SetzConnected_Ljava_lang_String_);
            return cb_setzConnected_Ljava_lang_String_;
        }

        /// <summary>
        /// Bridges Java's setzConnected to the managed setter.
        /// </summary>
        static void n_SetzConnected_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_zConnected)
        {
            global::Com.Zebra.Scannercontrol.Beacon.Entities.ZebraBeaconFilter __this = global::Java.Lang.Object.GetObject<global::Com.Zebra.Scannercontrol.Beacon.Entities.ZebraBeaconFilter> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
            // The argument reference stays with the caller.
            string? p0 = JNIEnv.GetString (native_zConnected, JniHandleOwnership.DoNotTransfer)!;
            // Overrides run here before any base call reaches Java.
            __this.SetzConnected (p0);
        }
#pragma warning restore 0169

        // Metadata.xml XPath method reference: path="/api/package[@name='com.zebra.scannercontrol.beacon.entities']/class[@name='ZebraBeaconFilter']/method[@name='setzConnected' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
        [Register ("setzConnected", "(Ljava/lang/String;)V", "GetSetzConnected_Ljava_lang_String_Handler")]
        public virtual unsafe void SetzConnected (string? zConnected)
        {
            // The value goes across as text; no boolean conversion is done.
            IntPtr native_zConnected = JNIEnv.NewString (zConnected);
            try {
                var __args = stackalloc JniArgumentValue [1];
                __args [0] = new JniArgumentValue (native_zConnected);
                // Writes into the Java object; later GetzConnected calls read it back from Java.
                _members.InstanceMethods.InvokeVirtualVoidMethod ("setzConnected.(Ljava/lang/String;)V", this, __args);
            } finally {
                // The argument's local reference is freed whether or not the call succeeded.
                JNIEnv.DeleteLocalRef (native_zConnected);
            }
        }

        /// <summary>
        /// Cache for the second map setter's callback.
        /// </summary>
        static Delegate? cb_setzDateOfManufacture_Ljava_util_HashMap_;
#pragma warning disable 0169
        /// <summary>
        /// Named by the Register attribute on SetzDateOfManufacture.
        /// </summary>
        static Delegate GetSetzDateOfManufacture_Ljava_util_HashMap_Handler ()
        {
            if (cb_setzDateOfManufacture_Ljava_util_HashMap_ == null)
                cb_setzDateOfManufacture_Ljava_util_HashMap_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SetzDateOfManufacture_Ljava_util_HashMap_);
            return cb_setzDateOfManufacture_Ljava_util_HashMap_;
        }

        /// <summary>
        /// Receives a Java HashMap of strings from a Java caller.
        /// </summary>
        static void n_SetzDateOfManufacture_Ljava_util_HashMap_ (IntPtr jnienv, IntPtr native__this, IntPtr native_zDateOfManufacture)
        {
            global::Com.Zebra.Scannercontrol.Beacon.Entities.ZebraBeaconFilter __this = global::Java.Lang.Object.GetObject<global::Com.Zebra.Scannercontrol.Beacon.Entities.ZebraBeaconFilter> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
            // Wrapped without taking ownership, like the battery percentage map; the string type
            // arguments match the getter.
            global::System.Collections.Generic.IDictionary<string, string>? p0 = JavaDictionary<string, string>.FromJniHandle (native_zDateOfManufacture, JniHandleOwnership.DoNotTransfer);
            // Passes the wrapped map to the virtual setter.
            __this.SetzDateOfManufacture (p0);
        }
#pragma warning restore 0169

        // Metadata.xml XPath method reference: path="/api/package[@name='com.zebra.scannercontrol.beacon.entities']/class[@name='ZebraBeaconFilter']/method[@name='setzDateOfManufacture' and count(parameter)=1 and parameter[1][@type='java.util.HashMap&lt;java.lang.String, java.lang.String&gt;']]"
        [Register ("setzDateOfManufacture", "(Ljava/util/HashMap;)V", "GetSetzDateOfManufacture_Ljava_util_HashMap_Handler")]
        public virtual unsafe void SetzDateOfManufacture (global::System.Collections.Generic.IDictionary<string, string>? zDateOfManufacture)
        {
            // Converts the string-to-string dictionary into a local Java map reference.
            IntPtr native_zDateOfManufacture = JavaDictionary<string, string>.ToLocalJniHandle (zDateOfManufacture);
            try {
                var __args = stackalloc JniArgumentValue [1];
                __args [0] = new JniArgumentValue (native_zDateOfManufacture);
                // The void-returning lookup is used because the Java setter returns nothing.
                _members.InstanceMethods.InvokeVirtualVoidMethod ("setzDateOfManufacture.(Ljava/util/HashMap;)V", this, __args);
            } finally {
                // The temporary reference is released.
                JNIEnv.DeleteLocalRef (native_zDateOfManufacture);
                // Keeps the dictionary alive across the Java call, for the same reason as in
                // SetzBatteryPercentage.
                GC.KeepAlive (zDateOfManufacture!);
            }
        }

        /// <summary>
        /// Cache for the setzInCradle callback.
        /// </summary>
        static Delegate? cb_setzInCradle_Ljava_lang_String_;
#pragma warning disable 0169
        /// <summary>
        /// Named by the Register attribute on SetzInCradle.
        /// </summary>
        static Delegate GetSetzInCradle_Ljava_lang_String_Handler ()
        {
            if (cb_setzInCradle_Ljava_lang_String_ == null)
                cb_setzInCradle_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SetzInCradle_Ljava_lang_String_);
            return cb_setzInCradle_Ljava_lang_String_;
        }

        /// <summary>
        /// Java-to-managed path for setzInCradle.
        /// </summary>
        static void n_SetzInCradle_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_zInCradle)
        {
            global::Com.Zebra.Scannercontrol.Beacon.Entities.ZebraBeaconFilter __this = global::Java.Lang.Object.GetObject<global::Com.Zebra.Scannercontrol.Beacon.Entities.ZebraBeaconFilter> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
            // The caller keeps ownership of the argument reference.
            string? p0 = JNIEnv.GetString (native_zInCradle, JniHandleOwnership.DoNotTransfer)!;
            // Virtual dispatch to the managed setter.
            __this.SetzInCradle (p0);
        }
#pragma warning restore 0169

        // Metadata.xml XPath method reference: path="/api/package[@name='com.zebra.scannercontrol.beacon.entities']/class[@name='ZebraBeaconFilter']/method[@name='setzInCradle' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
        [Register ("setzInCradle", "(Ljava/lang/String;)V", "GetSetzInCradle_Ljava_lang_String_Handler")]
        public virtual unsafe void SetzInCradle (string? zInCradle)
        {
            // Null becomes a zero handle that Java reads as null.
            IntPtr native_zInCradle = JNIEnv.NewString (zInCradle);
            try {
                var __args = stackalloc JniArgumentValue [1];
                __args [0] = new JniArgumentValue (native_zInCradle);
                // Single string argument, void result.
                _members.InstanceMethods.InvokeVirtualVoidMethod ("setzInCradle.(Ljava/lang/String;)V", this, __args);
            } finally {
                // Always frees the temporary string reference.
                JNIEnv.DeleteLocalRef (native_zInCradle);
            }
        }

        /// <summary>
        /// Cache for the setzInMotion callback.
        /// </summary>
        static Delegate? cb_setzInMotion_Ljava_lang_String_;
#pragma warning disable 0169
        /// <summary>
        /// Named by the Register attribute on SetzInMotion.
        /// </summary>
        static Delegate GetSetzInMotion_Ljava_lang_String_Handler ()
        {
            if (cb_setzInMotion_Ljava_lang_String_ == null)
                cb_setzInMotion_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SetzInMotion_Ljava_lang_String_);
            return cb_setzInMotion_Ljava_lang_String_;
        }

        /// <summary>
        /// Bridges Java's setzInMotion to managed code.
        /// </summary>
        static void n_SetzInMotion_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_zInMotion)
        {
            global::Com.Zebra.Scannercontrol.Beacon.Entities.ZebraBeaconFilter __this = global::Java.Lang.Object.GetObject<global::Com.Zebra.Scannercontrol.Beacon.Entities.ZebraBeaconFilter> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
            // Reads the caller's string without releasing it.
            string? p0 = JNIEnv.GetString (native_zInMotion, JniHandleOwnership.DoNotTransfer)!;
            // A subclass override gets the value first.
            __this.SetzInMotion (p0);
        }
#pragma warning restore 0169

        // Metadata.xml XPath method reference: path="/api/package[@name='com.zebra.scannercontrol.beacon.entities']/class[@name='ZebraBeaconFilter']/method[@name='setzInMotion' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
        [Register ("setzInMotion", "(Ljava/lang/String;)V", "GetSetzInMotion_Ljava_lang_String_Handler")]
        public virtual unsafe void SetzInMotion (string? zInMotion)
        {
            // The new Java string exists only for the duration of this call.
            IntPtr native_zInMotion = JNIEnv.NewString (zInMotion);
            try {
                var __args = stackalloc JniArgumentValue [1];
                __args [0] = new JniArgumentValue (native_zInMotion);
                // Stores the value in the Java object.
                _members.InstanceMethods.InvokeVirtualVoidMethod ("setzInMotion.(Ljava/lang/String;)V", this, __args);
            } finally {
                // The local reference is released in every case.
                JNIEnv.DeleteLocalRef (native_zInMotion);
            }
        }

        /// <summary>
        /// Cache for the setzModelNumber callback.
        /// </summary>
        static Delegate? cb_setzModelNumber_Ljava_lang_String_;
#pragma warning disable 0169
        /// <summary>
        /// Named by the Register attribute on SetzModelNumber.
        /// </summary>
        static Delegate GetSetzModelNumber_Ljava_lang_String_Handler ()
        {
            if (cb_setzModelNumber_Ljava_lang_String_ == null)
                cb_setzModelNumber_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SetzModelNumber_Ljava_lang_String_);
            return cb_setzModelNumber_Ljava_lang_String_;
        }

        /// <summary>
        /// Java-to-managed path for setzModelNumber.
        /// </summary>
        static void n_SetzModelNumber_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_zModelNumber)
        {
            global::Com.Zebra.Scannercontrol.Beacon.Entities.ZebraBeaconFilter __this = global::Java.Lang.Object.GetObject<global::Com.Zebra.Scannercontrol.Beacon.Entities.ZebraBeaconFilter> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
            // The argument is read as text.
            string? p0 = JNIEnv.GetString (native_zModelNumber, JniHandleOwnership.DoNotTransfer)!;
            // Calls the virtual setter.
            __this.SetzModelNumber (p0);
        }
#pragma warning restore 0169

        // Metadata.xml XPath method reference: path="/api/package[@name='com.zebra.scannercontrol.beacon.entities']/class[@name='ZebraBeaconFilter']/method[@name='setzModelNumber' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
        [Register ("setzModelNumber", "(Ljava/lang/String;)V", "GetSetzModelNumber_Ljava_lang_String_Handler")]
        public virtual unsafe void SetzModelNumber (string? zModelNumber)
        {
            // A new local Java string for the argument.
            IntPtr native_zModelNumber = JNIEnv.NewString (zModelNumber);
            try {
                var __args = stackalloc JniArgumentValue [1];
                __args [0] = new JniArgumentValue (native_zModelNumber);
                // Same one-string, void-returning pattern as the other string setters.
                _members.InstanceMethods.InvokeVirtualVoidMethod ("setzModelNumber.(Ljava/lang/String;)V", this, __args);
            } finally {
                // Freed even if the Java setter throws.
                JNIEnv.DeleteLocalRef (native_zModelNumber);
            }
        }

        /// <summary>
        /// Cache for the setzProductReleaseName callback.
        /// </summary>
        static Delegate? cb_setzProductReleaseName_Ljava_lang_String_;
#pragma warning disable 0169
        /// <summary>
        /// Named by the Register attribute on SetzProductReleaseName.
        /// </summary>
        static Delegate GetSetzProductReleaseName_Ljava_lang_String_Handler ()
        {
            if (cb_setzProductReleaseName_Ljava_lang_String_ == null)
                cb_setzProductReleaseName_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SetzProductReleaseName_Ljava_lang_String_);
            return cb_setzProductReleaseName_Ljava_lang_String_;
        }

        /// <summary>
        /// Bridges Java's setzProductReleaseName.
        /// </summary>
        static void n_SetzProductReleaseName_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_zProductReleaseName)
        {
            global::Com.Zebra.Scannercontrol.Beacon.Entities.ZebraBeaconFilter __this = global::Java.Lang.Object.GetObject<global::Com.Zebra.Scannercontrol.Beacon.Entities.ZebraBeaconFilter> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
            // The caller's reference is left untouched.
            string? p0 = JNIEnv.GetString (native_zProductReleaseName, JniHandleOwnership.DoNotTransfer)!;
            // Dispatches to the virtual setter.
            __this.SetzProductReleaseName (p0);
        }
#pragma warning restore 0169

        // Metadata.xml XPath method reference: path="/api/package[@name='com.zebra.scannercontrol.beacon.entities']/class[@name='ZebraBeaconFilter']/method[@name='setzProductReleaseName' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
        [Register ("setzProductReleaseName", "(Ljava/lang/String;)V", "GetSetzProductReleaseName_Ljava_lang_String_Handler")]
        public virtual unsafe void SetzProductReleaseName (string? zProductReleaseName)
        {
            // Null is passed through as a Java null.
            IntPtr native_zProductReleaseName = JNIEnv.NewString (zProductReleaseName);
            try {
                var __args = stackalloc JniArgumentValue [1];
                __args [0] = new JniArgumentValue (native_zProductReleaseName);
                // Writes the value into the Java object.
                _members.InstanceMethods.InvokeVirtualVoidMethod ("setzProductReleaseName.(Ljava/lang/String;)V", this, __args);
            } finally {
                // Releases the temporary reference.
                JNIEnv.DeleteLocalRef (native_zProductReleaseName);
            }
        }

        /// <summary>
        /// Cache for the setzRSSIPowerReference callback.
        /// </summary>
        static Delegate? cb_setzRSSIPowerReference_Ljava_lang_String_;
#pragma warning disable 0169
        /// <summary>
        /// Named by the Register attribute on SetzRSSIPowerReference.
        /// </summary>
        static Delegate GetSetzRSSIPowerReference_Ljava_lang_String_Handler ()
        {
            if (cb_setzRSSIPowerReference_Ljava_lang_String_ == null)
                cb_setzRSSIPowerReference_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SetzRSSIPowerReference_Ljava_lang_String_);
            return cb_setzRSSIPowerReference_Ljava_lang_String_;
        }

        /// <summary>
        /// Java-to-managed path for setzRSSIPowerReference.
        /// </summary>
        static void n_SetzRSSIPowerReference_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_zRSSIPowerReference)
        {
            global::Com.Zebra.Scannercontrol.Beacon.Entities.ZebraBeaconFilter __this = global::Java.Lang.Object.GetObject<global::Com.Zebra.Scannercontrol.Beacon.Entities.ZebraBeaconFilter> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
            // The argument is read without taking ownership.
            string? p0 = JNIEnv.GetString (native_zRSSIPowerReference, JniHandleOwnership.DoNotTransfer)!;
            // Virtual dispatch lets an override act on the value.
            __this.SetzRSSIPowerReference (p0);
        }
#pragma warning restore 0169

        // Metadata.xml XPath method reference: path="/api/package[@name='com.zebra.scannercontrol.beacon.entities']/class[@name='ZebraBeaconFilter']/method[@name='setzRSSIPowerReference' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
        [Register ("setzRSSIPowerReference", "(Ljava/lang/String;)V", "GetSetzRSSIPowerReference_Ljava_lang_String_Handler")]
        public virtual unsafe void SetzRSSIPowerReference (string? zRSSIPowerReference)
        {
            // Passed as text, with no numeric checks before crossing to Java.
            IntPtr native_zRSSIPowerReference = JNIEnv.NewString (zRSSIPowerReference);
            try {
                var __args = stackalloc JniArgumentValue [1];
                __args [0] = new JniArgumentValue (native_zRSSIPowerReference);
                // One string parameter, void result.
                _members.InstanceMethods.InvokeVirtualVoidMethod ("setzRSSIPowerReference.(Ljava/lang/String;)V", this, __args);
            } finally {
                // The local reference is always released.
                JNIEnv.DeleteLocalRef (native_zRSSIPowerReference);
            }
        }

        /// <summary>
        /// Cache for the setzSerialNumber callback.
        /// </summary>
        static Delegate? cb_setzSerialNumber_Ljava_lang_String_;
#pragma warning disable 0169
        /// <summary>
        /// Named by the Register attribute on SetzSerialNumber.
        /// </summary>
        static Delegate GetSetzSerialNumber_Ljava_lang_String_Handler ()
        {
            if (cb_setzSerialNumber_Ljava_lang_String_ == null)
                cb_setzSerialNumber_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SetzSerialNumber_Ljava_lang_String_);
            return cb_setzSerialNumber_Ljava_lang_String_;
        }

        /// <summary>
        /// Bridges Java's setzSerialNumber to managed code.
        /// </summary>
        static void n_SetzSerialNumber_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_zSerialNumber)
        {
            global::Com.Zebra.Scannercontrol.Beacon.Entities.ZebraBeaconFilter __this = global::Java.Lang.Object.GetObject<global::Com.Zebra.Scannercontrol.Beacon.Entities.ZebraBeaconFilter> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
            // The caller keeps its argument reference.
            string? p0 = JNIEnv.GetString (native_zSerialNumber, JniHandleOwnership.DoNotTransfer)!;
            // Calls the virtual setter.
            __this.SetzSerialNumber (p0);
        }
#pragma warning restore 0169

        // Metadata.xml XPath method reference: path="/api/package[@name='com.zebra.scannercontrol.beacon.entities']/class[@name='ZebraBeaconFilter']/method[@name='setzSerialNumber' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
        [Register ("setzSerialNumber", "(Ljava/lang/String;)V", "GetSetzSerialNumber_Ljava_lang_String_Handler")]
        public virtual unsafe void SetzSerialNumber (string? zSerialNumber)
        {
            // Creates the Java string argument.
            IntPtr native_zSerialNumber = JNIEnv.NewString (zSerialNumber);
            try {
                var __args = stackalloc JniArgumentValue [1];
                __args [0] = new JniArgumentValue (native_zSerialNumber);
                // A later GetzSerialNumber call reads this value back from the Java object.
                _members.InstanceMethods.InvokeVirtualVoidMethod ("setzSerialNumber.(Ljava/lang/String;)V", this, __args);
            } finally {
                // Frees the temporary reference.
                JNIEnv.DeleteLocalRef (native_zSerialNumber);
            }
        }

        /// <summary>
        /// Cache for the setzVirtualTetherAlarm callback, the last of the setter callbacks.
        /// </summary>
        static Delegate? cb_setzVirtualTetherAlarm_Ljava_lang_String_;
#pragma warning disable 0169
        /// <summary>
        /// Named by the Register attribute on SetzVirtualTetherAlarm.
        /// </summary>
        static Delegate GetSetzVirtualTetherAlarm_Ljava_lang_String_Handler ()
        {
            if (cb_setzVirtualTetherAlarm_Ljava_lang_String_ == null)
                cb_setzVirtualTetherAlarm_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SetzVirtualTetherAlarm_Ljava_lang_String_);
            return cb_setzVirtualTetherAlarm_Ljava_lang_String_;
        }

        /// <summary>
        /// Java-to-managed path for setzVirtualTetherAlarm.
        /// </summary>
        static void n_SetzVirtualTetherAlarm_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_zVirtualTetherAlarm)
        {
            global::Com.Zebra.Scannercontrol.Beacon.Entities.ZebraBeaconFilter __this = global::Java.Lang.Object.GetObject<global::Com.Zebra.Scannercontrol.Beacon.Entities.ZebraBeaconFilter> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
            // Reads the caller's string without releasing its reference.
            string? p0 = JNIEnv.GetString (native_zVirtualTetherAlarm, JniHandleOwnership.DoNotTransfer)!;
            // A managed override receives the value.
            __this.SetzVirtualTetherAlarm (p0);
        }
#pragma warning restore 0169

        // Metadata.xml XPath method reference: path="/api/package[@name='com.zebra.scannercontrol.beacon.entities']/class[@name='ZebraBeaconFilter']/method[@name='setzVirtualTetherAlarm' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
        [Register ("setzVirtualTetherAlarm", "(Ljava/lang/String;)V", "GetSetzVirtualTetherAlarm_Ljava_lang_String_Handler")]
        public virtual unsafe void SetzVirtualTetherAlarm (string? zVirtualTetherAlarm)
        {
            // A null value becomes a Java null.
            IntPtr native_zVirtualTetherAlarm = JNIEnv.NewString (zVirtualTetherAlarm);
            try {
                var __args = stackalloc JniArgumentValue [1];
                __args [0] = new JniArgumentValue (native_zVirtualTetherAlarm);
                // Writes the string into the Java object through its void setter.
                _members.InstanceMethods.InvokeVirtualVoidMethod ("setzVirtualTetherAlarm.(Ljava/lang/String;)V", this, __args);
            } finally {
                // Releases the local reference whether or not the call succeeded.
                JNIEnv.DeleteLocalRef (native_zVirtualTetherAlarm);
            }
        }
    }
}
