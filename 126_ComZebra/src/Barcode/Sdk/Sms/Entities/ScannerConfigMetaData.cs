/*
 * Exposes a Java configuration-metadata object to managed code as a .NET class whose properties
 * forward to the Java getters and setters over JNI. Each getter calls its Java method through the
 * shared static _members table and turns the returned local reference into a managed string, list
 * or wrapper. Each setter turns the managed value into a single JNI argument, calls Java, and then
 * releases any local reference it created. In the other direction, every Java getter and setter is
 * tied by its Register attribute to a static handler factory. That factory's cached delegate lets
 * Java calls reach a managed subclass that overrides the virtual property.
 */
using System;
using Java.Interop;
using Android.Runtime;

namespace Com.Zebra.Barcode.Sdk.Sms.Entities
{
	/// <summary>
	/// Binds this managed type to the JNI class name given here. DoNotGenerateAcw means no Java
	/// callable wrapper is produced for this exact type, because the Java class it names already
	/// exists on the Java side.
	/// </summary>
	[global::Android.Runtime.Register("com/zebra/barcode/sdk/sms/entities/ScannerConfigMetaData", DoNotGenerateAcw=true)]
	public class ScannerConfigMetaData : global::Java.Lang.Object
	{

		/// <summary>
		/// Handle of the Java class that _members resolved from the name passed to its constructor.
		/// The new modifier hides the base class member of the same name, so code that uses this
		/// type reaches this class rather than java.lang.Object.
		/// </summary>
		internal static new IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get {
				return _members;
			}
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

		/// <summary>
		/// Used by the runtime to wrap a Java object that already exists. The transfer argument
		/// says whether this wrapper takes ownership of javaReference or only borrows it.
		/// </summary>
		protected ScannerConfigMetaData (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		[global::Android.Runtime.Register (".ctor", "()V", "")]
		public unsafe ScannerConfigMetaData () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// Handle can already be non-zero when the Java object was created first and this
			// constructor runs only to attach its managed peer. Going on in that case would create
			// a second Java object and replace the handle of the first one.
			if (Handle != IntPtr.Zero)
				return;

			try {
				JniObjectReference o;
				// Passing GetType() rather than this class lets a managed subclass be created as
				// its own Java class, so its overrides are visible from Java. The call returns a
				// local reference to the new object.
				o = _members.InstanceMethods.StartCreateInstance ("()V", GetType (), null);
				// TransferLocalRef hands the local reference to SetHandle. SetHandle keeps its own
				// reference for the life of this wrapper and frees the local one.
				SetHandle (o.Handle, JniHandleOwnership.TransferLocalRef);
				// Completes construction for the "()V" signature. It comes after SetHandle so that
				// any callback into managed code during construction can map the Java object back
				// to this instance.
				_members.InstanceMethods.FinishCreateInstance ("()V", this, null);
			} finally {
			}
		}

		/// <summary>
		/// Cached delegate for the Java getConfigName callback. It stays null until
		/// GetGetConfigNameHandler first runs, and is then reused on every later request.
		/// </summary>
		static Delegate cb_getConfigName;
#pragma warning disable 0169
		/// <summary>
		/// Named as the connector in the getter's Register attribute. When a managed subclass is
		/// registered with Java, the runtime calls this to get the native callback.
		/// JNINativeWrapper.CreateDelegate wraps n_GetConfigName so that managed exceptions are
		/// handled at the JNI boundary instead of unwinding through native frames.
		/// </summary>
		static Delegate GetGetConfigNameHandler ()
		{
			// The delegate is created only on the first call. Keeping it in a static field holds
			// it alive for as long as Java may call it.
			if (cb_getConfigName == null)
				cb_getConfigName = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetConfigName);
			return cb_getConfigName;
		}

		/// <summary>
		/// Runs when Java calls getConfigName on a Java object backed by a managed subclass. It
		/// finds the managed peer for native__this with DoNotTransfer, because that reference
		/// belongs to the JNI call frame. It then reads the virtual ConfigName, so an override
		/// runs, and returns a new local string reference that the Java caller receives.
		/// </summary>
		static IntPtr n_GetConfigName (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Zebra.Barcode.Sdk.Sms.Entities.ScannerConfigMetaData __this = global::Java.Lang.Object.GetObject<global::Com.Zebra.Barcode.Sdk.Sms.Entities.ScannerConfigMetaData> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.ConfigName);
		}
#pragma warning restore 0169

		static Delegate cb_setConfigName_Ljava_lang_String_;
#pragma warning disable 0169
		static Delegate GetSetConfigName_Ljava_lang_String_Handler ()
		{
			if (cb_setConfigName_Ljava_lang_String_ == null)
				cb_setConfigName_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetConfigName_Ljava_lang_String_);
			return cb_setConfigName_Ljava_lang_String_;
		}

		/// <summary>
		/// Reverse path for setConfigName. The incoming string reference is read without taking
		/// ownership, since JNI frees it when the call returns. The result is then assigned through
		/// the virtual property.
		/// </summary>
		static void n_SetConfigName_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_configName)
		{
			global::Com.Zebra.Barcode.Sdk.Sms.Entities.ScannerConfigMetaData __this = global::Java.Lang.Object.GetObject<global::Com.Zebra.Barcode.Sdk.Sms.Entities.ScannerConfigMetaData> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_configName, JniHandleOwnership.DoNotTransfer);
			__this.ConfigName = p0;
		}
#pragma warning restore 0169

		/// <summary>
		/// Each access crosses into Java; no value is held on the managed side. Reading twice makes
		/// two JNI calls and builds two separate managed strings.
		/// </summary>
		public virtual unsafe string ConfigName {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.zebra.barcode.sdk.sms.entities']/class[@name='ScannerConfigMetaData']/method[@name='getConfigName' and count(parameter)=0]"
			[Register ("getConfigName", "()Ljava/lang/String;", "GetGetConfigNameHandler")]
			get {
				// The "name.signature" key _members uses to find and cache the Java method ID. The
				// name and signature must match the Java method exactly, or the lookup fails at
				// run time.
				const string __id = "getConfigName.()Ljava/lang/String;";
				try {
					// Returns a local reference to the Java string that getConfigName produced.
					JniObjectReference __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
					// TransferLocalRef makes GetString delete the local reference once it has
					// copied the characters. Repeated reads therefore do not pile up entries in
					// the limited local reference table.
					return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
			// Metadata.xml XPath method reference: path="/api/package[@name='com.zebra.barcode.sdk.sms.entities']/class[@name='ScannerConfigMetaData']/method[@name='setConfigName' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
			[Register ("setConfigName", "(Ljava/lang/String;)V", "GetSetConfigName_Ljava_lang_String_Handler")]
			set {
				const string __id = "setConfigName.(Ljava/lang/String;)V";
				// Creates a Java string local reference from the managed value before the call. It
				// is freed in the finally block below.
				IntPtr native_value = JNIEnv.NewString (value);
				try {
					// Stack space for exactly one argument, matching the single parameter in the
					// "(Ljava/lang/String;)V" signature.
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue (native_value);
					_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
				} finally {
					// Runs even when the Java setter throws, so the string's local reference is
					// always released.
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}

		/// <summary>
		/// Cached delegate for the Java getConfigNote callback, built the first time it is
		/// requested.
		/// </summary>
		static Delegate cb_getConfigNote;
#pragma warning disable 0169
		static Delegate GetGetConfigNoteHandler ()
		{
			if (cb_getConfigNote == null)
				cb_getConfigNote = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetConfigNote);
			return cb_getConfigNote;
		}

		/// <summary>
		/// Same flow as n_GetConfigName, but for ConfigNote: it finds the peer, reads the virtual
		/// property, and returns a new local Java string.
		/// </summary>
		static IntPtr n_GetConfigNote (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Zebra.Barcode.Sdk.Sms.Entities.ScannerConfigMetaData __this = global::Java.Lang.Object.GetObject<global::Com.Zebra.Barcode.Sdk.Sms.Entities.ScannerConfigMetaData> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.ConfigNote);
		}
#pragma warning restore 0169

		static Delegate cb_setConfigNote_Ljava_lang_String_;
#pragma warning disable 0169
		static Delegate GetSetConfigNote_Ljava_lang_String_Handler ()
		{
			if (cb_setConfigNote_Ljava_lang_String_ == null)
				cb_setConfigNote_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetConfigNote_Ljava_lang_String_);
			return cb_setConfigNote_Ljava_lang_String_;
		}

		/// <summary>
		/// Converts the borrowed Java string and stores it through the virtual ConfigNote setter.
		/// </summary>
		static void n_SetConfigNote_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_configNote)
		{
			global::Com.Zebra.Barcode.Sdk.Sms.Entities.ScannerConfigMetaData __this = global::Java.Lang.Object.GetObject<global::Com.Zebra.Barcode.Sdk.Sms.Entities.ScannerConfigMetaData> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_configNote, JniHandleOwnership.DoNotTransfer);
			__this.ConfigNote = p0;
		}
#pragma warning restore 0169

		/// <summary>
		/// A string property read from and written to Java on every access, with the same reference
		/// handling as ConfigName.
		/// </summary>
		public virtual unsafe string ConfigNote {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.zebra.barcode.sdk.sms.entities']/class[@name='ScannerConfigMetaData']/method[@name='getConfigNote' and count(parameter)=0]"
			[Register ("getConfigNote", "()Ljava/lang/String;", "GetGetConfigNoteHandler")]
			get {
				const string __id = "getConfigNote.()Ljava/lang/String;";
				try {
					// The Java method returns a local reference. The next line takes ownership of
					// it and deletes it.
					JniObjectReference __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
					return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
			// Metadata.xml XPath method reference: path="/api/package[@name='com.zebra.barcode.sdk.sms.entities']/class[@name='ScannerConfigMetaData']/method[@name='setConfigNote' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
			[Register ("setConfigNote", "(Ljava/lang/String;)V", "GetSetConfigNote_Ljava_lang_String_Handler")]
			set {
				const string __id = "setConfigNote.(Ljava/lang/String;)V";
				// The local string reference made here is deleted in the finally block whether or
				// not the Java call succeeds.
				IntPtr native_value = JNIEnv.NewString (value);
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue (native_value);
					_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
				} finally {
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}

		static Delegate cb_getConfigOptions;
#pragma warning disable 0169
		static Delegate GetGetConfigOptionsHandler ()
		{
			if (cb_getConfigOptions == null)
				cb_getConfigOptions = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetConfigOptions);
			return cb_getConfigOptions;
		}

		/// <summary>
		/// Converts the managed IList that the virtual ConfigOptions returns into a local Java list
		/// reference. That reference is handed back to the Java caller as the method's result.
		/// </summary>
		static IntPtr n_GetConfigOptions (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Zebra.Barcode.Sdk.Sms.Entities.ScannerConfigMetaData __this = global::Java.Lang.Object.GetObject<global::Com.Zebra.Barcode.Sdk.Sms.Entities.ScannerConfigMetaData> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return global::Android.Runtime.JavaList<global::Com.Zebra.Barcode.Sdk.Sms.Entities.ScannerConfigParameter>.ToLocalJniHandle (__this.ConfigOptions);
		}
#pragma warning restore 0169

		static Delegate cb_setConfigOptions_Ljava_util_ArrayList_;
#pragma warning disable 0169
		static Delegate GetSetConfigOptions_Ljava_util_ArrayList_Handler ()
		{
			if (cb_setConfigOptions_Ljava_util_ArrayList_ == null)
				cb_setConfigOptions_Ljava_util_ArrayList_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetConfigOptions_Ljava_util_ArrayList_);
			return cb_setConfigOptions_Ljava_util_ArrayList_;
		}

		/// <summary>
		/// Wraps the incoming ArrayList reference as a managed IList of ScannerConfigParameter with
		/// DoNotTransfer, because the reference belongs to the JNI caller. The wrapper is then
		/// passed to the virtual setter.
		/// </summary>
		static void n_SetConfigOptions_Ljava_util_ArrayList_ (IntPtr jnienv, IntPtr native__this, IntPtr native_configOptions)
		{
			global::Com.Zebra.Barcode.Sdk.Sms.Entities.ScannerConfigMetaData __this = global::Java.Lang.Object.GetObject<global::Com.Zebra.Barcode.Sdk.Sms.Entities.ScannerConfigMetaData> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::System.Collections.Generic.IList<global::Com.Zebra.Barcode.Sdk.Sms.Entities.ScannerConfigParameter> p0 = global::Android.Runtime.JavaList<global::Com.Zebra.Barcode.Sdk.Sms.Entities.ScannerConfigParameter>.FromJniHandle (native_configOptions, JniHandleOwnership.DoNotTransfer);
			__this.ConfigOptions = p0;
		}
#pragma warning restore 0169

		/// <summary>
		/// The Java side declares this as java.util.ArrayList, while managed callers see an IList
		/// of ScannerConfigParameter. The conversion happens inside each accessor.
		/// </summary>
		public virtual unsafe global::System.Collections.Generic.IList<global::Com.Zebra.Barcode.Sdk.Sms.Entities.ScannerConfigParameter> ConfigOptions {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.zebra.barcode.sdk.sms.entities']/class[@name='ScannerConfigMetaData']/method[@name='getConfigOptions' and count(parameter)=0]"
			[Register ("getConfigOptions", "()Ljava/util/ArrayList;", "GetGetConfigOptionsHandler")]
			get {
				const string __id = "getConfigOptions.()Ljava/util/ArrayList;";
				try {
					JniObjectReference __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
					// FromJniHandle with TransferLocalRef builds a JavaList over the returned
					// ArrayList and gives that JavaList ownership of the local reference.
					return global::Android.Runtime.JavaList<global::Com.Zebra.Barcode.Sdk.Sms.Entities.ScannerConfigParameter>.FromJniHandle (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
			// Metadata.xml XPath method reference: path="/api/package[@name='com.zebra.barcode.sdk.sms.entities']/class[@name='ScannerConfigMetaData']/method[@name='setConfigOptions' and count(parameter)=1 and parameter[1][@type='java.util.ArrayList']]"
			[Register ("setConfigOptions", "(Ljava/util/ArrayList;)V", "GetSetConfigOptions_Ljava_util_ArrayList_Handler")]
			set {
				const string __id = "setConfigOptions.(Ljava/util/ArrayList;)V";
				// Produces a local Java list reference for the managed list. That reference is the
				// one argument of setConfigOptions.
				IntPtr native_value = global::Android.Runtime.JavaList<global::Com.Zebra.Barcode.Sdk.Sms.Entities.ScannerConfigParameter>.ToLocalJniHandle (value);
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue (native_value);
					_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
				} finally {
					// Frees the list's local reference after the call, even if the call threw.
					JNIEnv.DeleteLocalRef (native_value);
					// Keeps the managed list reachable until the Java call and cleanup have
					// finished. This stops it from being collected while Java may still be using
					// what was built from it.
					GC.KeepAlive (value);
				}
			}
		}

		/// <summary>
		/// Cached delegate for getConfigVersion, created on first use and reused afterward.
		/// </summary>
		static Delegate cb_getConfigVersion;
#pragma warning disable 0169
		static Delegate GetGetConfigVersionHandler ()
		{
			if (cb_getConfigVersion == null)
				cb_getConfigVersion = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetConfigVersion);
			return cb_getConfigVersion;
		}

		/// <summary>
		/// Java-to-managed getter callback for ConfigVersion. It returns a fresh local Java string
		/// built from the override's value.
		/// </summary>
		static IntPtr n_GetConfigVersion (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Zebra.Barcode.Sdk.Sms.Entities.ScannerConfigMetaData __this = global::Java.Lang.Object.GetObject<global::Com.Zebra.Barcode.Sdk.Sms.Entities.ScannerConfigMetaData> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.ConfigVersion);
		}
#pragma warning restore 0169

		static Delegate cb_setConfigVersion_Ljava_lang_String_;
#pragma warning disable 0169
		static Delegate GetSetConfigVersion_Ljava_lang_String_Handler ()
		{
			if (cb_setConfigVersion_Ljava_lang_String_ == null)
				cb_setConfigVersion_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetConfigVersion_Ljava_lang_String_);
			return cb_setConfigVersion_Ljava_lang_String_;
		}

		static void n_SetConfigVersion_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_configVersion)
		{
			global::Com.Zebra.Barcode.Sdk.Sms.Entities.ScannerConfigMetaData __this = global::Java.Lang.Object.GetObject<global::Com.Zebra.Barcode.Sdk.Sms.Entities.ScannerConfigMetaData> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_configVersion, JniHandleOwnership.DoNotTransfer);
			__this.ConfigVersion = p0;
		}
#pragma warning restore 0169

		/// <summary>
		/// The value is carried as a Java string and is not parsed or checked here. A value such as
		/// "1.0" passes through both directions unchanged.
		/// </summary>
		public virtual unsafe string ConfigVersion {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.zebra.barcode.sdk.sms.entities']/class[@name='ScannerConfigMetaData']/method[@name='getConfigVersion' and count(parameter)=0]"
			[Register ("getConfigVersion", "()Ljava/lang/String;", "GetGetConfigVersionHandler")]
			get {
				const string __id = "getConfigVersion.()Ljava/lang/String;";
				try {
					JniObjectReference __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
					return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
			// Metadata.xml XPath method reference: path="/api/package[@name='com.zebra.barcode.sdk.sms.entities']/class[@name='ScannerConfigMetaData']/method[@name='setConfigVersion' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
			[Register ("setConfigVersion", "(Ljava/lang/String;)V", "GetSetConfigVersion_Ljava_lang_String_Handler")]
			set {
				const string __id = "setConfigVersion.(Ljava/lang/String;)V";
				// Local string reference for the argument, freed in the finally block below.
				IntPtr native_value = JNIEnv.NewString (value);
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue (native_value);
					_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
				} finally {
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}

		static Delegate cb_getFirmware;
#pragma warning disable 0169
		static Delegate GetGetFirmwareHandler ()
		{
			if (cb_getFirmware == null)
				cb_getFirmware = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetFirmware);
			return cb_getFirmware;
		}

		/// <summary>
		/// Java-to-managed getter callback for Firmware. It finds the peer through the borrowed
		/// native__this reference and returns a new local string.
		/// </summary>
		static IntPtr n_GetFirmware (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Zebra.Barcode.Sdk.Sms.Entities.ScannerConfigMetaData __this = global::Java.Lang.Object.GetObject<global::Com.Zebra.Barcode.Sdk.Sms.Entities.ScannerConfigMetaData> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.Firmware);
		}
#pragma warning restore 0169

		static Delegate cb_setFirmware_Ljava_lang_String_;
#pragma warning disable 0169
		static Delegate GetSetFirmware_Ljava_lang_String_Handler ()
		{
			if (cb_setFirmware_Ljava_lang_String_ == null)
				cb_setFirmware_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetFirmware_Ljava_lang_String_);
			return cb_setFirmware_Ljava_lang_String_;
		}

		static void n_SetFirmware_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_firmware)
		{
			global::Com.Zebra.Barcode.Sdk.Sms.Entities.ScannerConfigMetaData __this = global::Java.Lang.Object.GetObject<global::Com.Zebra.Barcode.Sdk.Sms.Entities.ScannerConfigMetaData> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_firmware, JniHandleOwnership.DoNotTransfer);
			__this.Firmware = p0;
		}
#pragma warning restore 0169

		/// <summary>
		/// A string property backed by the Java getFirmware and setFirmware methods. Each access
		/// makes one JNI call.
		/// </summary>
		public virtual unsafe string Firmware {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.zebra.barcode.sdk.sms.entities']/class[@name='ScannerConfigMetaData']/method[@name='getFirmware' and count(parameter)=0]"
			[Register ("getFirmware", "()Ljava/lang/String;", "GetGetFirmwareHandler")]
			get {
				const string __id = "getFirmware.()Ljava/lang/String;";
				try {
					JniObjectReference __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
					// Copies the returned string and deletes its local reference in one step.
					return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
			// Metadata.xml XPath method reference: path="/api/package[@name='com.zebra.barcode.sdk.sms.entities']/class[@name='ScannerConfigMetaData']/method[@name='setFirmware' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
			[Register ("setFirmware", "(Ljava/lang/String;)V", "GetSetFirmware_Ljava_lang_String_Handler")]
			set {
				const string __id = "setFirmware.(Ljava/lang/String;)V";
				// Creates the argument string. It is released in finally so a throwing setter does
				// not leak it.
				IntPtr native_value = JNIEnv.NewString (value);
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue (native_value);
					_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
				} finally {
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}

		static Delegate cb_getModels;
#pragma warning disable 0169
		static Delegate GetGetModelsHandler ()
		{
			if (cb_getModels == null)
				cb_getModels = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetModels);
			return cb_getModels;
		}

		/// <summary>
		/// Turns the managed list of ScannerConfigModel returned by the virtual Models into a local
		/// Java list reference for the Java caller.
		/// </summary>
		static IntPtr n_GetModels (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Zebra.Barcode.Sdk.Sms.Entities.ScannerConfigMetaData __this = global::Java.Lang.Object.GetObject<global::Com.Zebra.Barcode.Sdk.Sms.Entities.ScannerConfigMetaData> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return global::Android.Runtime.JavaList<global::Com.Zebra.Barcode.Sdk.Sms.Entities.ScannerConfigModel>.ToLocalJniHandle (__this.Models);
		}
#pragma warning restore 0169

		static Delegate cb_setModels_Ljava_util_ArrayList_;
#pragma warning disable 0169
		static Delegate GetSetModels_Ljava_util_ArrayList_Handler ()
		{
			if (cb_setModels_Ljava_util_ArrayList_ == null)
				cb_setModels_Ljava_util_ArrayList_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetModels_Ljava_util_ArrayList_);
			return cb_setModels_Ljava_util_ArrayList_;
		}

		/// <summary>
		/// Wraps the caller-owned ArrayList reference without taking ownership, then assigns it
		/// through the virtual Models setter.
		/// </summary>
		static void n_SetModels_Ljava_util_ArrayList_ (IntPtr jnienv, IntPtr native__this, IntPtr native_models)
		{
			global::Com.Zebra.Barcode.Sdk.Sms.Entities.ScannerConfigMetaData __this = global::Java.Lang.Object.GetObject<global::Com.Zebra.Barcode.Sdk.Sms.Entities.ScannerConfigMetaData> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::System.Collections.Generic.IList<global::Com.Zebra.Barcode.Sdk.Sms.Entities.ScannerConfigModel> p0 = global::Android.Runtime.JavaList<global::Com.Zebra.Barcode.Sdk.Sms.Entities.ScannerConfigModel>.FromJniHandle (native_models, JniHandleOwnership.DoNotTransfer);
			__this.Models = p0;
		}
#pragma warning restore 0169

		/// <summary>
		/// Same list handling as ConfigOptions, but with ScannerConfigModel as the element type.
		/// </summary>
		public virtual unsafe global::System.Collections.Generic.IList<global::Com.Zebra.Barcode.Sdk.Sms.Entities.ScannerConfigModel> Models {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.zebra.barcode.sdk.sms.entities']/class[@name='ScannerConfigMetaData']/method[@name='getModels' and count(parameter)=0]"
			[Register ("getModels", "()Ljava/util/ArrayList;", "GetGetModelsHandler")]
			get {
				const string __id = "getModels.()Ljava/util/ArrayList;";
				try {
					JniObjectReference __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
					// The JavaList built here owns the returned local reference.
					return global::Android.Runtime.JavaList<global::Com.Zebra.Barcode.Sdk.Sms.Entities.ScannerConfigModel>.FromJniHandle (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
			// Metadata.xml XPath method reference: path="/api/package[@name='com.zebra.barcode.sdk.sms.entities']/class[@name='ScannerConfigMetaData']/method[@name='setModels' and count(parameter)=1 and parameter[1][@type='java.util.ArrayList']]"
			[Register ("setModels", "(Ljava/util/ArrayList;)V", "GetSetModels_Ljava_util_ArrayList_Handler")]
			set {
				const string __id = "setModels.(Ljava/util/ArrayList;)V";
				// The Java list reference built from value is the single argument to setModels.
				IntPtr native_value = global::Android.Runtime.JavaList<global::Com.Zebra.Barcode.Sdk.Sms.Entities.ScannerConfigModel>.ToLocalJniHandle (value);
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue (native_value);
					_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
				} finally {
					// Releases the argument reference. The GC.KeepAlive after it keeps value
					// reachable until this point.
					JNIEnv.DeleteLocalRef (native_value);
					GC.KeepAlive (value);
				}
			}
		}

		static Delegate cb_getPlugIn;
#pragma warning disable 0169
		static Delegate GetGetPlugInHandler ()
		{
			if (cb_getPlugIn == null)
				cb_getPlugIn = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetPlugIn);
			return cb_getPlugIn;
		}

		/// <summary>
		/// Returns a local reference to the Java object behind the PlugIn that the virtual property
		/// gives back, for the Java caller to receive.
		/// </summary>
		static IntPtr n_GetPlugIn (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Zebra.Barcode.Sdk.Sms.Entities.ScannerConfigMetaData __this = global::Java.Lang.Object.GetObject<global::Com.Zebra.Barcode.Sdk.Sms.Entities.ScannerConfigMetaData> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.PlugIn);
		}
#pragma warning restore 0169

		static Delegate cb_setPlugIn_Lcom_zebra_barcode_sdk_sms_entities_ScannerConfigPlugIn_;
#pragma warning disable 0169
		static Delegate GetSetPlugIn_Lcom_zebra_barcode_sdk_sms_entities_ScannerConfigPlugIn_Handler ()
		{
			if (cb_setPlugIn_Lcom_zebra_barcode_sdk_sms_entities_ScannerConfigPlugIn_ == null)
				cb_setPlugIn_Lcom_zebra_barcode_sdk_sms_entities_ScannerConfigPlugIn_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetPlugIn_Lcom_zebra_barcode_sdk_sms_entities_ScannerConfigPlugIn_);
			return cb_setPlugIn_Lcom_zebra_barcode_sdk_sms_entities_ScannerConfigPlugIn_;
		}

		static void n_SetPlugIn_Lcom_zebra_barcode_sdk_sms_entities_ScannerConfigPlugIn_ (IntPtr jnienv, IntPtr native__this, IntPtr native_plugIn)
		{
			global::Com.Zebra.Barcode.Sdk.Sms.Entities.ScannerConfigMetaData __this = global::Java.Lang.Object.GetObject<global::Com.Zebra.Barcode.Sdk.Sms.Entities.ScannerConfigMetaData> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Maps the incoming Java reference to a managed ScannerConfigPlugIn wrapper without
			// taking ownership of the caller's reference.
			global::Com.Zebra.Barcode.Sdk.Sms.Entities.ScannerConfigPlugIn p0 = global::Java.Lang.Object.GetObject<global::Com.Zebra.Barcode.Sdk.Sms.Entities.ScannerConfigPlugIn> (native_plugIn, JniHandleOwnership.DoNotTransfer);
			__this.PlugIn = p0;
		}
#pragma warning restore 0169

		/// <summary>
		/// Unlike the string and list properties, this passes an existing Java peer object rather
		/// than converting a value.
		/// </summary>
		public virtual unsafe global::Com.Zebra.Barcode.Sdk.Sms.Entities.ScannerConfigPlugIn PlugIn {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.zebra.barcode.sdk.sms.entities']/class[@name='ScannerConfigMetaData']/method[@name='getPlugIn' and count(parameter)=0]"
			[Register ("getPlugIn", "()Lcom/zebra/barcode/sdk/sms/entities/ScannerConfigPlugIn;", "GetGetPlugInHandler")]
			get {
				const string __id = "getPlugIn.()Lcom/zebra/barcode/sdk/sms/entities/ScannerConfigPlugIn;";
				try {
					JniObjectReference __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
					// GetObject with TransferLocalRef gives back a managed ScannerConfigPlugIn for
					// the returned Java object, and takes ownership of the local reference.
					return global::Java.Lang.Object.GetObject<global::Com.Zebra.Barcode.Sdk.Sms.Entities.ScannerConfigPlugIn> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
			// Metadata.xml XPath method reference: path="/api/package[@name='com.zebra.barcode.sdk.sms.entities']/class[@name='ScannerConfigMetaData']/method[@name='setPlugIn' and count(parameter)=1 and parameter[1][@type='com.zebra.barcode.sdk.sms.entities.ScannerConfigPlugIn']]"
			[Register ("setPlugIn", "(Lcom/zebra/barcode/sdk/sms/entities/ScannerConfigPlugIn;)V", "GetSetPlugIn_Lcom_zebra_barcode_sdk_sms_entities_ScannerConfigPlugIn_Handler")]
			set {
				const string __id = "setPlugIn.(Lcom/zebra/barcode/sdk/sms/entities/ScannerConfigPlugIn;)V";
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					// A null value is sent as IntPtr.Zero, which Java receives as null. Otherwise
					// the wrapper's own Handle is passed directly, so no new local reference is
					// created and none needs deleting.
					__args [0] = new JniArgumentValue ((value == null) ? IntPtr.Zero : ((global::Java.Lang.Object) value).Handle);
					_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
				} finally {
					// Because only the raw Handle goes to Java, value must stay reachable until
					// the call returns. Otherwise the wrapper could be finalized and its reference
					// released while Java is still using it.
					GC.KeepAlive (value);
				}
			}
		}

		static Delegate cb_getPluginIdentifier;
#pragma warning disable 0169
		static Delegate GetGetPluginIdentifierHandler ()
		{
			if (cb_getPluginIdentifier == null)
				cb_getPluginIdentifier = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetPluginIdentifier);
			return cb_getPluginIdentifier;
		}

		/// <summary>
		/// Java-to-managed getter callback for PluginIdentifier, returning a new local Java string.
		/// </summary>
		static IntPtr n_GetPluginIdentifier (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Zebra.Barcode.Sdk.Sms.Entities.ScannerConfigMetaData __this = global::Java.Lang.Object.GetObject<global::Com.Zebra.Barcode.Sdk.Sms.Entities.ScannerConfigMetaData> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.PluginIdentifier);
		}
#pragma warning restore 0169

		static Delegate cb_setPluginIdentifier_Ljava_lang_String_;
#pragma warning disable 0169
		static Delegate GetSetPluginIdentifier_Ljava_lang_String_Handler ()
		{
			if (cb_setPluginIdentifier_Ljava_lang_String_ == null)
				cb_setPluginIdentifier_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetPluginIdentifier_Ljava_lang_String_);
			return cb_setPluginIdentifier_Ljava_lang_String_;
		}

		static void n_SetPluginIdentifier_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_pluginIdentifier)
		{
			global::Com.Zebra.Barcode.Sdk.Sms.Entities.ScannerConfigMetaData __this = global::Java.Lang.Object.GetObject<global::Com.Zebra.Barcode.Sdk.Sms.Entities.ScannerConfigMetaData> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_pluginIdentifier, JniHandleOwnership.DoNotTransfer);
			__this.PluginIdentifier = p0;
		}
#pragma warning restore 0169

		/// <summary>
		/// A string property read from and written to the Java object on each access, with no
		/// managed-side caching.
		/// </summary>
		public virtual unsafe string PluginIdentifier {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.zebra.barcode.sdk.sms.entities']/class[@name='ScannerConfigMetaData']/method[@name='getPluginIdentifier' and count(parameter)=0]"
			[Register ("getPluginIdentifier", "()Ljava/lang/String;", "GetGetPluginIdentifierHandler")]
			get {
				const string __id = "getPluginIdentifier.()Ljava/lang/String;";
				try {
					JniObjectReference __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
					return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
			// Metadata.xml XPath method reference: path="/api/package[@name='com.zebra.barcode.sdk.sms.entities']/class[@name='ScannerConfigMetaData']/method[@name='setPluginIdentifier' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
			[Register ("setPluginIdentifier", "(Ljava/lang/String;)V", "GetSetPluginIdentifier_Ljava_lang_String_Handler")]
			set {
				const string __id = "setPluginIdentifier.(Ljava/lang/String;)V";
				// Local string reference for the one argument, deleted in the finally block below.
				IntPtr native_value = JNIEnv.NewString (value);
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue (native_value);
					_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
				} finally {
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}

		static Delegate cb_getRsmAttrBatchSize;
#pragma warning disable 0169
		static Delegate GetGetRsmAttrBatchSizeHandler ()
		{
			if (cb_getRsmAttrBatchSize == null)
				cb_getRsmAttrBatchSize = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetRsmAttrBatchSize);
			return cb_getRsmAttrBatchSize;
		}

		/// <summary>
		/// Java-to-managed getter callback for RsmAttrBatchSize. It returns the override's string
		/// as a new local Java string.
		/// </summary>
		static IntPtr n_GetRsmAttrBatchSize (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Zebra.Barcode.Sdk.Sms.Entities.ScannerConfigMetaData __this = global::Java.Lang.Object.GetObject<global::Com.Zebra.Barcode.Sdk.Sms.Entities.ScannerConfigMetaData> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.RsmAttrBatchSize);
		}
#pragma warning restore 0169

		static Delegate cb_setRsmAttrBatchSize_Ljava_lang_String_;
#pragma warning disable 0169
		static Delegate GetSetRsmAttrBatchSize_Ljava_lang_String_Handler ()
		{
			if (cb_setRsmAttrBatchSize_Ljava_lang_String_ == null)
				cb_setRsmAttrBatchSize_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetRsmAttrBatchSize_Ljava_lang_String_);
			return cb_setRsmAttrBatchSize_Ljava_lang_String_;
		}

		static void n_SetRsmAttrBatchSize_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_rsmAttrBatchSize)
		{
			global::Com.Zebra.Barcode.Sdk.Sms.Entities.ScannerConfigMetaData __this = global::Java.Lang.Object.GetObject<global::Com.Zebra.Barcode.Sdk.Sms.Entities.ScannerConfigMetaData> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_rsmAttrBatchSize, JniHandleOwnership.DoNotTransfer);
			__this.RsmAttrBatchSize = p0;
		}
#pragma warning restore 0169

		/// <summary>
		/// Although the name suggests a size, the Java signatures use java.lang.String. No numeric
		/// parsing or range check happens here, so "32" is sent and returned as the text "32", and
		/// non-numeric text is passed through as well.
		/// </summary>
		public virtual unsafe string RsmAttrBatchSize {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.zebra.barcode.sdk.sms.entities']/class[@name='ScannerConfigMetaData']/method[@name='getRsmAttrBatchSize' and count(parameter)=0]"
			[Register ("getRsmAttrBatchSize", "()Ljava/lang/String;", "GetGetRsmAttrBatchSizeHandler")]
			get {
				const string __id = "getRsmAttrBatchSize.()Ljava/lang/String;";
				try {
					JniObjectReference __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
					return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
			// Metadata.xml XPath method reference: path="/api/package[@name='com.zebra.barcode.sdk.sms.entities']/class[@name='ScannerConfigMetaData']/method[@name='setRsmAttrBatchSize' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
			[Register ("setRsmAttrBatchSize", "(Ljava/lang/String;)V", "GetSetRsmAttrBatchSize_Ljava_lang_String_Handler")]
			set {
				const string __id = "setRsmAttrBatchSize.(Ljava/lang/String;)V";
				// Creates the argument string. It is deleted in finally even if
				// setRsmAttrBatchSize throws.
				IntPtr native_value = JNIEnv.NewString (value);
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue (native_value);
					_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
				} finally {
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}

		static Delegate cb_getRsmAttrExcList;
#pragma warning disable 0169
		static Delegate GetGetRsmAttrExcListHandler ()
		{
			if (cb_getRsmAttrExcList == null)
				cb_getRsmAttrExcList = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetRsmAttrExcList);
			return cb_getRsmAttrExcList;
		}

		/// <summary>
		/// Java-to-managed getter callback for RsmAttrExcList. It reads the virtual property and
		/// returns a new local Java string.
		/// </summary>
		static IntPtr n_GetRsmAttrExcList (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Zebra.Barcode.Sdk.Sms.Entities.ScannerConfigMetaData __this = global::Java.Lang.Object.GetObject<global::Com.Zebra.Barcode.Sdk.Sms.Entities.ScannerConfigMetaData> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.RsmAttrExcList);
		}
#pragma warning restore 0169

		static Delegate cb_setRsmAttrExcList_Ljava_lang_String_;
#pragma warning disable 0169
		static Delegate GetSetRsmAttrExcList_Ljava_lang_String_Handler ()
		{
			if (cb_setRsmAttrExcList_Ljava_lang_String_ == null)
				cb_setRsmAttrExcList_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetRsmAttrExcList_Ljava_lang_String_);
			return cb_setRsmAttrExcList_Ljava_lang_String_;
		}

		static void n_SetRsmAttrExcList_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_rsmAttrExcList)
		{
			global::Com.Zebra.Barcode.Sdk.Sms.Entities.ScannerConfigMetaData __this = global::Java.Lang.Object.GetObject<global::Com.Zebra.Barcode.Sdk.Sms.Entities.ScannerConfigMetaData> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_rsmAttrExcList, JniHandleOwnership.DoNotTransfer);
			__this.RsmAttrExcList = p0;
		}
#pragma warning restore 0169

		/// <summary>
		/// Carried as a single Java string. Any splitting into a list is left to the caller, since
		/// nothing here parses it.
		/// </summary>
		public virtual unsafe string RsmAttrExcList {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.zebra.barcode.sdk.sms.entities']/class[@name='ScannerConfigMetaData']/method[@name='getRsmAttrExcList' and count(parameter)=0]"
			[Register ("getRsmAttrExcList", "()Ljava/lang/String;", "GetGetRsmAttrExcListHandler")]
			get {
				const string __id = "getRsmAttrExcList.()Ljava/lang/String;";
				try {
					JniObjectReference __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
					// Copies the result and deletes its local reference.
					return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
			// Metadata.xml XPath method reference: path="/api/package[@name='com.zebra.barcode.sdk.sms.entities']/class[@name='ScannerConfigMetaData']/method[@name='setRsmAttrExcList' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
			[Register ("setRsmAttrExcList", "(Ljava/lang/String;)V", "GetSetRsmAttrExcList_Ljava_lang_String_Handler")]
			set {
				const string __id = "setRsmAttrExcList.(Ljava/lang/String;)V";
				// Local reference for the argument, always released in the finally block that
				// follows.
				IntPtr native_value = JNIEnv.NewString (value);
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue (native_value);
					_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
				} finally {
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}

		/// <summary>
		/// The single table that every accessor, class_ref and both threshold properties use to
		/// resolve the Java class and cache method IDs by their "name.signature" keys. The JNI
		/// class name must match the one in the type's Register attribute.
		/// typeof(ScannerConfigMetaData) supplies ManagedPeerType.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/zebra/barcode/sdk/sms/entities/ScannerConfigMetaData", typeof (ScannerConfigMetaData));
	}
}
