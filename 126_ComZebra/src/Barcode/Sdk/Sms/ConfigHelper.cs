/*
 * Wraps a Java configuration helper class so .NET code can call it, and so a managed subclass can
 * override its methods when Java calls them. Each managed method converts its arguments to JNI
 * references, calls the Java method by name and signature through the shared static _members
 * table, converts the result back, and releases the temporary references in a finally block. The
 * reverse path runs through the static n_ methods: when Java calls an overridden method, they
 * rebuild managed arguments, call the managed override and hand the result back as a JNI value. A
 * handler method for each of those entry points creates and caches its delegate. An instance must
 * have a live Java object, set by a constructor or by the runtime, before any instance method is
 * called.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Zebra.Barcode.Sdk.Sms {
	// Metadata.xml XPath class reference: path="/api/package[@name='com.zebra.barcode.sdk.sms']/class[@name='ConfigHelper']"
	[global::Android.Runtime.Register ("com/zebra/barcode/sdk/sms/ConfigHelper", DoNotGenerateAcw=true)]
	public class ConfigHelper : global::Java.Lang.Object {
		// Metadata.xml XPath field reference: path="/api/package[@name='com.zebra.barcode.sdk.sms']/class[@name='ConfigHelper']/field[@name='SCANNER_MODEL_CS4070']"
		[global::Android.Runtime.Register ("SCANNER_MODEL_CS4070")]
		public const string ScannerModelCs4070 = (string) "CS4070";

		/// <summary>
		/// Reads and writes a static Java field directly rather than calling a Java method, so
		/// every get or set crosses JNI and nothing is cached on the managed side.
		/// </summary>
		public static global::Com.Zebra.Barcode.Sdk.Sms.Entities.ScannerConfig ScannerConfig {
			// Metadata.xml XPath field reference: path="/api/package[@name='com.zebra.barcode.sdk.sms']/class[@name='ConfigHelper']/field[@name='scannerConfig']"
			[global::Android.Runtime.Register ("scannerConfig")]
			get {
				// The id joins the field name and its JNI type descriptor with a dot; both parts
				// must match the Java field exactly or the field lookup fails.
				const string __id = "scannerConfig.Lcom/zebra/barcode/sdk/sms/entities/ScannerConfig;";
				var __v = _members.StaticFields.GetObjectValue (__id);
				// GetObjectValue yields a local reference, and TransferLocalRef hands ownership of
				// it to GetObject, so the wrapper returned here becomes responsible for releasing
				// it.
				return global::Java.Lang.Object.GetObject<global::Com.Zebra.Barcode.Sdk.Sms.Entities.ScannerConfig> (__v.Handle, JniHandleOwnership.TransferLocalRef);
			}
			set {
				const string __id = "scannerConfig.Lcom/zebra/barcode/sdk/sms/entities/ScannerConfig;";
				// A fresh local reference is made for the value so the setter owns a reference of
				// its own, independent of the handle held by the value's wrapper.
				IntPtr native_value = JNIEnv.ToLocalJniHandle (value);
				try {
					_members.StaticFields.SetValue (__id, new JniObjectReference (native_value));
				} finally {
					// Deleting the local reference in finally keeps it from leaking even when
					// SetValue throws; the Java field now holds its own reference, so the stored
					// object stays set.
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}

		/// <summary>
		/// The new modifier hides the base class member of the same name, so code in this type that
		/// reads class_ref gets the Java class of ConfigHelper.
		/// </summary>
		internal static new IntPtr class_ref {
			get {
				// This handle belongs to the shared _members table and is not a new reference;
				// callers must not delete it.
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		/// <summary>
		/// Every instance and subclass returns the same static table, so method and field lookups
		/// are cached once per Java class, not per object.
		/// </summary>
		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("Performance", "CA1822:MarkMembersAsStatic", Justification = "Required to preserve API")]
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
			get { return _members; }
		}

		/// <summary>
		/// Reports the Java class that bounds this binding in the hierarchy; the runtime compares
		/// it with an object's actual class when deciding how to dispatch.
		/// </summary>
		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("Performance", "CA1822:MarkMembersAsStatic", Justification = "Required to preserve API")]
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		protected override IntPtr ThresholdClass {
			[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		/// <summary>
		/// The managed counterpart of ThresholdClass; both come from the same _members table, so
		/// they always describe the same class.
		/// </summary>
		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("Performance", "CA1822:MarkMembersAsStatic", Justification = "Required to preserve API")]
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		protected override global::System.Type ThresholdType {
			[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Used by the runtime to wrap a Java object that already exists; transfer says whether
		/// this wrapper takes over the passed reference or leaves it with the caller.
		/// </summary>
		protected ConfigHelper (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.zebra.barcode.sdk.sms']/class[@name='ConfigHelper']/constructor[@name='ConfigHelper' and count(parameter)=0]"
		[global::Android.Runtime.Register (".ctor", "()V", "")]
		public unsafe ConfigHelper ()
			: base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A handle is already present when the runtime built this managed peer for an existing
			// Java object, so a second Java instance must not be created.
			if (Handle != IntPtr.Zero)
				return;

			try {
				JniObjectReference o;
				// Creation is split in two: StartCreateInstance receives GetType(), so a managed
				// subclass gets its own Java counterpart class, SetHandle binds the peer, and only
				// then does FinishCreateInstance run the Java constructor with this object as its
				// peer.
				o = _members.InstanceMethods.StartCreateInstance ("()V", GetType (), null);
				SetHandle (o.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance ("()V", this, null);
			} finally {
			}
		}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.zebra.barcode.sdk.sms']/class[@name='ConfigHelper']/constructor[@name='ConfigHelper' and count(parameter)=1 and parameter[1][@type='com.zebra.scannercontrol.CommandPacket']]"
		[global::Android.Runtime.Register (".ctor", "(Lcom/zebra/scannercontrol/CommandPacket;)V", "")]
		public unsafe ConfigHelper (global::Com.Zebra.Scannercontrol.CommandPacket commandPacket)
			: base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			if (Handle != IntPtr.Zero)
				return;

			try {
				// One stack slot per Java parameter; the buffer lives only for this call, which is
				// long enough because the Java side reads it synchronously.
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				// A null commandPacket becomes a zero handle, so the Java constructor receives
				// null instead of the managed side throwing.
				__args [0] = new JniArgumentValue ((commandPacket == null) ? IntPtr.Zero : ((global::Java.Lang.Object) commandPacket).Handle);
				var __r = _members.InstanceMethods.StartCreateInstance ("(Lcom/zebra/scannercontrol/CommandPacket;)V", GetType (), __args);
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance ("(Lcom/zebra/scannercontrol/CommandPacket;)V", this, __args);
			} finally {
				// Only the raw handle went into the argument buffer, so KeepAlive stops the
				// wrapper from being collected, and its reference released, before the Java
				// constructor has finished using it.
				global::System.GC.KeepAlive (commandPacket);
			}
		}

		/// <summary>
		/// Each read calls the static Java getInstance afresh; GetObject returns the managed peer
		/// already registered for that Java object if there is one, and the result is nullable
		/// because Java may return null.
		/// </summary>
		public static unsafe global::Com.Zebra.Barcode.Sdk.Sms.ConfigHelper? Instance {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.zebra.barcode.sdk.sms']/class[@name='ConfigHelper']/method[@name='getInstance' and count(parameter)=0]"
			[global::Android.Runtime.Register ("getInstance", "()Lcom/zebra/barcode/sdk/sms/ConfigHelper;", "")]
			get {
				const string __id = "getInstance.()Lcom/zebra/barcode/sdk/sms/ConfigHelper;";
				try {
					// Null is passed as the argument buffer because getInstance takes no
					// parameters.
					var __rm = _members.StaticMethods.InvokeObjectMethod (__id, null);
					return global::Java.Lang.Object.GetObject<global::Com.Zebra.Barcode.Sdk.Sms.ConfigHelper> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
		}

#pragma warning disable 0169
		/// <summary>
		/// Holds the delegate Java is given for executeStoreAttribute;
		/// GetExecuteStoreAttribute_ILjava_lang_String_Ljava_lang_String_Handler fills it on first
		/// use.
		/// </summary>
		static Delegate cb_executeStoreAttribute_ILjava_lang_String_Ljava_lang_String_;
#pragma warning restore 0169

		/// <summary>
		/// Entry point when Java calls executeStoreAttribute on an object whose managed type
		/// overrides ExecuteStoreAttribute: it finds the managed peer, reads both strings, calls
		/// the override and returns its result as a new local reference for Java to own.
		/// </summary>
		static IntPtr n_ExecuteStoreAttribute_ILjava_lang_String_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, int scannerId, IntPtr native_scannerModel, IntPtr native_attributes)
		{
			// DoNotTransfer is used because the references in this call belong to the JNI frame of
			// the Java caller, not to the wrapper.
			global::Com.Zebra.Barcode.Sdk.Sms.ConfigHelper __this = global::Java.Lang.Object.GetObject<global::Com.Zebra.Barcode.Sdk.Sms.ConfigHelper> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			string? scannerModel = JNIEnv.GetString (native_scannerModel, JniHandleOwnership.DoNotTransfer);
			string? attributes = JNIEnv.GetString (native_attributes, JniHandleOwnership.DoNotTransfer);
			// The ! only silences nullability checks; a null Java string still reaches the
			// override as null.
			IntPtr __ret = JNIEnv.ToLocalJniHandle (__this.ExecuteStoreAttribute (scannerId, scannerModel!, attributes!));
			return __ret;
		}

		/// <summary>
		/// The Register attribute names this method, and the runtime calls it when it registers
		/// natives for a managed subclass; caching the delegate in a static field keeps it
		/// reachable, so the function pointer Java holds stays valid.
		/// </summary>
		static Delegate GetExecuteStoreAttribute_ILjava_lang_String_Ljava_lang_String_Handler ()
		{
			if (cb_executeStoreAttribute_ILjava_lang_String_Ljava_lang_String_ == null)
				cb_executeStoreAttribute_ILjava_lang_String_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPILL_L) n_ExecuteStoreAttribute_ILjava_lang_String_Ljava_lang_String_);
			return cb_executeStoreAttribute_ILjava_lang_String_Ljava_lang_String_;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.zebra.barcode.sdk.sms']/class[@name='ConfigHelper']/method[@name='executeStoreAttribute' and count(parameter)=3 and parameter[1][@type='int'] and parameter[2][@type='java.lang.String'] and parameter[3][@type='java.lang.String']]"
		[global::Android.Runtime.Register ("executeStoreAttribute", "(ILjava/lang/String;Ljava/lang/String;)Lcom/zebra/scannercontrol/DCSSDKDefs$DCSSDK_RESULT;", "GetExecuteStoreAttribute_ILjava_lang_String_Ljava_lang_String_Handler")]
		public virtual unsafe global::Com.Zebra.Scannercontrol.DCSSDKDefs.DCSSDK_RESULT ExecuteStoreAttribute (int scannerId, string scannerModel, string attributes)
		{
			// Each managed string is copied into a new Java string whose local reference must be
			// deleted after the call, which the finally block does.
			IntPtr native_scannerModel = JNIEnv.NewString (scannerModel);
			IntPtr native_attributes = JNIEnv.NewString (attributes);
			// The $ in the descriptor names DCSSDK_RESULT as a nested class of DCSSDKDefs,
			// matching how Java names nested classes in signatures.
			const string __id = "executeStoreAttribute.(ILjava/lang/String;Ljava/lang/String;)Lcom/zebra/scannercontrol/DCSSDKDefs$DCSSDK_RESULT;";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [3];
				// Slots must follow the order of the signature, int then two Strings; a swap would
				// hand Java the wrong values.
				__args [0] = new JniArgumentValue (scannerId);
				__args [1] = new JniArgumentValue (native_scannerModel);
				__args [2] = new JniArgumentValue (native_attributes);
				// For an object whose type is exactly ConfigHelper the call dispatches virtually;
				// for a managed subclass the Java implementation is called non-virtually, so an
				// override that calls the base method reaches Java instead of looping back into
				// itself.
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
				// TransferLocalRef gives the returned reference to the wrapper, which is then
				// responsible for releasing it.
				return global::Java.Lang.Object.GetObject<global::Com.Zebra.Scannercontrol.DCSSDKDefs.DCSSDK_RESULT> (__rm.Handle, JniHandleOwnership.TransferLocalRef)!;
			} finally {
				// JNI local references are limited per native frame, so both strings are deleted
				// in finally even when the Java call throws.
				JNIEnv.DeleteLocalRef (native_scannerModel);
				JNIEnv.DeleteLocalRef (native_attributes);
			}
		}

#pragma warning disable 0169
		/// <summary>
		/// Delegate cache for the Java-to-managed path of fileReadWithHandler, filled lazily by its
		/// handler method below.
		/// </summary>
		static Delegate cb_fileReadWithHandler_Landroid_content_Context_Ljava_lang_String_;
#pragma warning restore 0169

		/// <summary>
		/// Called from Java when a managed subclass overrides FileReadWithHandler; the context and
		/// the model string are wrapped without taking ownership of their references.
		/// </summary>
		static IntPtr n_FileReadWithHandler_Landroid_content_Context_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_context, IntPtr native_model)
		{
			global::Com.Zebra.Barcode.Sdk.Sms.ConfigHelper __this = global::Java.Lang.Object.GetObject<global::Com.Zebra.Barcode.Sdk.Sms.ConfigHelper> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			global::Android.Content.Context? context = global::Java.Lang.Object.GetObject<global::Android.Content.Context> (native_context, JniHandleOwnership.DoNotTransfer);
			string? model = JNIEnv.GetString (native_model, JniHandleOwnership.DoNotTransfer);
			// The ScannerConfig returned by the override goes back as a new local reference, which
			// the Java caller then owns.
			IntPtr __ret = JNIEnv.ToLocalJniHandle (__this.FileReadWithHandler (context!, model!));
			return __ret;
		}

		/// <summary>
		/// Same lazy caching as the other handlers, with a shape of two references in and one
		/// reference out.
		/// </summary>
		static Delegate GetFileReadWithHandler_Landroid_content_Context_Ljava_lang_String_Handler ()
		{
			if (cb_fileReadWithHandler_Landroid_content_Context_Ljava_lang_String_ == null)
				cb_fileReadWithHandler_Landroid_content_Context_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLL_L) n_FileReadWithHandler_Landroid_content_Context_Ljava_lang_String_);
			return cb_fileReadWithHandler_Landroid_content_Context_Ljava_lang_String_;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.zebra.barcode.sdk.sms']/class[@name='ConfigHelper']/method[@name='fileReadWithHandler' and count(parameter)=2 and parameter[1][@type='android.content.Context'] and parameter[2][@type='java.lang.String']]"
		[global::Android.Runtime.Register ("fileReadWithHandler", "(Landroid/content/Context;Ljava/lang/String;)Lcom/zebra/barcode/sdk/sms/entities/ScannerConfig;", "GetFileReadWithHandler_Landroid_content_Context_Ljava_lang_String_Handler")]
		public virtual unsafe global::Com.Zebra.Barcode.Sdk.Sms.Entities.ScannerConfig FileReadWithHandler (global::Android.Content.Context? context, string model)
		{
			// Only the model string needs a new Java object; the context already has a handle
			// through its wrapper.
			IntPtr native_model = JNIEnv.NewString (model);
			const string __id = "fileReadWithHandler.(Landroid/content/Context;Ljava/lang/String;)Lcom/zebra/barcode/sdk/sms/entities/ScannerConfig;";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				// A null context is passed as a zero handle, which Java sees as null; the
				// parameter is nullable for this reason.
				__args [0] = new JniArgumentValue ((context == null) ? IntPtr.Zero : ((global::Java.Lang.Object) context).Handle);
				__args [1] = new JniArgumentValue (native_model);
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
				return global::Java.Lang.Object.GetObject<global::Com.Zebra.Barcode.Sdk.Sms.Entities.ScannerConfig> (__rm.Handle, JniHandleOwnership.TransferLocalRef)!;
			} finally {
				JNIEnv.DeleteLocalRef (native_model);
				// The context is kept alive because only its raw handle is in the argument buffer.
				global::System.GC.KeepAlive (context);
			}
		}

#pragma warning disable 0169
		/// <summary>
		/// Delegate cache for generateAttribute; three string references in, one string reference
		/// out.
		/// </summary>
		static Delegate cb_generateAttribute_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_;
#pragma warning restore 0169

		/// <summary>
		/// Called from Java for a managed override of GenerateAttribute; all three strings are read
		/// without taking ownership of their references.
		/// </summary>
		static IntPtr n_GenerateAttribute_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_attrId, IntPtr native_attrDataType, IntPtr native_attrValue)
		{
			global::Com.Zebra.Barcode.Sdk.Sms.ConfigHelper __this = global::Java.Lang.Object.GetObject<global::Com.Zebra.Barcode.Sdk.Sms.ConfigHelper> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			string? attrId = JNIEnv.GetString (native_attrId, JniHandleOwnership.DoNotTransfer);
			string? attrDataType = JNIEnv.GetString (native_attrDataType, JniHandleOwnership.DoNotTransfer);
			string? attrValue = JNIEnv.GetString (native_attrValue, JniHandleOwnership.DoNotTransfer);
			// The managed result is copied into a new Java string, and that local reference is
			// returned for the Java caller to own.
			IntPtr __ret = JNIEnv.NewString (__this.GenerateAttribute (attrId!, attrDataType!, attrValue!));
			return __ret;
		}

		static Delegate GetGenerateAttribute_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Handler ()
		{
			if (cb_generateAttribute_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_ == null)
				cb_generateAttribute_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLLL_L) n_GenerateAttribute_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_);
			return cb_generateAttribute_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.zebra.barcode.sdk.sms']/class[@name='ConfigHelper']/method[@name='generateAttribute' and count(parameter)=3 and parameter[1][@type='java.lang.String'] and parameter[2][@type='java.lang.String'] and parameter[3][@type='java.lang.String']]"
		[global::Android.Runtime.Register ("generateAttribute", "(Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;)Ljava/lang/String;", "GetGenerateAttribute_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Handler")]
		public virtual unsafe string GenerateAttribute (string attrId, string attrDataType, string attrValue)
		{
			// Three new local references are made here and all three are deleted in the finally
			// block, so none outlives the call.
			IntPtr native_attrId = JNIEnv.NewString (attrId);
			IntPtr native_attrDataType = JNIEnv.NewString (attrDataType);
			IntPtr native_attrValue = JNIEnv.NewString (attrValue);
			const string __id = "generateAttribute.(Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;)Ljava/lang/String;";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [3];
				__args [0] = new JniArgumentValue (native_attrId);
				__args [1] = new JniArgumentValue (native_attrDataType);
				__args [2] = new JniArgumentValue (native_attrValue);
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
				// GetString copies the returned Java string into a .NET string and, because of
				// TransferLocalRef, releases the returned reference.
				return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef)!;
			} finally {
				JNIEnv.DeleteLocalRef (native_attrId);
				JNIEnv.DeleteLocalRef (native_attrDataType);
				JNIEnv.DeleteLocalRef (native_attrValue);
			}
		}

#pragma warning disable 0169
		/// <summary>
		/// Delegate cache for generateConfigurationEvent, whose shape takes two references and two
		/// ints and returns nothing.
		/// </summary>
		static Delegate cb_generateConfigurationEvent_Lcom_zebra_scannercontrol_DCSSDKDefs_DCSSDK_UC_EVENT_TYPE_Lcom_zebra_scannercontrol_DCSSDKDefs_DCSSDK_RESULT_II;
#pragma warning restore 0169

		/// <summary>
		/// Called from Java for a managed override; the event type and result objects are wrapped,
		/// the two counters pass through as plain ints, and there is no value to send back.
		/// </summary>
		static void n_GenerateConfigurationEvent_Lcom_zebra_scannercontrol_DCSSDKDefs_DCSSDK_UC_EVENT_TYPE_Lcom_zebra_scannercontrol_DCSSDKDefs_DCSSDK_RESULT_II (IntPtr jnienv, IntPtr native__this, IntPtr native_e, IntPtr native_result, int currentConfigRecord, int totalConfigurationsCount)
		{
			global::Com.Zebra.Barcode.Sdk.Sms.ConfigHelper __this = global::Java.Lang.Object.GetObject<global::Com.Zebra.Barcode.Sdk.Sms.ConfigHelper> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// GetObject may hand back an existing managed peer for the same Java object rather
			// than building a new wrapper.
			global::Com.Zebra.Scannercontrol.DCSSDKDefs.DCSSDK_UC_EVENT_TYPE? e = global::Java.Lang.Object.GetObject<global::Com.Zebra.Scannercontrol.DCSSDKDefs.DCSSDK_UC_EVENT_TYPE> (native_e, JniHandleOwnership.DoNotTransfer);
			global::Com.Zebra.Scannercontrol.DCSSDKDefs.DCSSDK_RESULT? result = global::Java.Lang.Object.GetObject<global::Com.Zebra.Scannercontrol.DCSSDKDefs.DCSSDK_RESULT> (native_result, JniHandleOwnership.DoNotTransfer);
			__this.GenerateConfigurationEvent (e!, result!, currentConfigRecord, totalConfigurationsCount);
		}

		static Delegate GetGenerateConfigurationEvent_Lcom_zebra_scannercontrol_DCSSDKDefs_DCSSDK_UC_EVENT_TYPE_Lcom_zebra_scannercontrol_DCSSDKDefs_DCSSDK_RESULT_IIHandler ()
		{
			if (cb_generateConfigurationEvent_Lcom_zebra_scannercontrol_DCSSDKDefs_DCSSDK_UC_EVENT_TYPE_Lcom_zebra_scannercontrol_DCSSDKDefs_DCSSDK_RESULT_II == null)
				cb_generateConfigurationEvent_Lcom_zebra_scannercontrol_DCSSDKDefs_DCSSDK_UC_EVENT_TYPE_Lcom_zebra_scannercontrol_DCSSDKDefs_DCSSDK_RESULT_II = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLLII_V) n_GenerateConfigurationEvent_Lcom_zebra_scannercontrol_DCSSDKDefs_DCSSDK_UC_EVENT_TYPE_Lcom_zebra_scannercontrol_DCSSDKDefs_DCSSDK_RESULT_II);
			return cb_generateConfigurationEvent_Lcom_zebra_scannercontrol_DCSSDKDefs_DCSSDK_UC_EVENT_TYPE_Lcom_zebra_scannercontrol_DCSSDKDefs_DCSSDK_RESULT_II;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.zebra.barcode.sdk.sms']/class[@name='ConfigHelper']/method[@name='generateConfigurationEvent' and count(parameter)=4 and parameter[1][@type='com.zebra.scannercontrol.DCSSDKDefs.DCSSDK_UC_EVENT_TYPE'] and parameter[2][@type='com.zebra.scannercontrol.DCSSDKDefs.DCSSDK_RESULT'] and parameter[3][@type='int'] and parameter[4][@type='int']]"
		[global::Android.Runtime.Register ("generateConfigurationEvent", "(Lcom/zebra/scannercontrol/DCSSDKDefs$DCSSDK_UC_EVENT_TYPE;Lcom/zebra/scannercontrol/DCSSDKDefs$DCSSDK_RESULT;II)V", "GetGenerateConfigurationEvent_Lcom_zebra_scannercontrol_DCSSDKDefs_DCSSDK_UC_EVENT_TYPE_Lcom_zebra_scannercontrol_DCSSDKDefs_DCSSDK_RESULT_IIHandler")]
		public virtual unsafe void GenerateConfigurationEvent (global::Com.Zebra.Scannercontrol.DCSSDKDefs.DCSSDK_UC_EVENT_TYPE e, global::Com.Zebra.Scannercontrol.DCSSDKDefs.DCSSDK_RESULT result, int currentConfigRecord, int totalConfigurationsCount)
		{
			// The descriptor ends in II and V, two int parameters and a void return, which is why
			// InvokeVirtualVoidMethod is used below.
			const string __id = "generateConfigurationEvent.(Lcom/zebra/scannercontrol/DCSSDKDefs$DCSSDK_UC_EVENT_TYPE;Lcom/zebra/scannercontrol/DCSSDKDefs$DCSSDK_RESULT;II)V";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [4];
				// A null event or result becomes a zero handle rather than an exception.
				__args [0] = new JniArgumentValue ((e == null) ? IntPtr.Zero : ((global::Java.Lang.Object) e).Handle);
				__args [1] = new JniArgumentValue ((result == null) ? IntPtr.Zero : ((global::Java.Lang.Object) result).Handle);
				__args [2] = new JniArgumentValue (currentConfigRecord);
				__args [3] = new JniArgumentValue (totalConfigurationsCount);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				// Both wrappers are kept alive until the Java call returns, since only their raw
				// handles were passed.
				global::System.GC.KeepAlive (e);
				global::System.GC.KeepAlive (result);
			}
		}

#pragma warning disable 0169
		/// <summary>
		/// Delegate cache for getExceptionList: one reference in and one list reference out.
		/// </summary>
		static Delegate cb_getExceptionList_Lcom_zebra_barcode_sdk_sms_entities_ScannerConfig_;
#pragma warning restore 0169

		static IntPtr n_GetExceptionList_Lcom_zebra_barcode_sdk_sms_entities_ScannerConfig_ (IntPtr jnienv, IntPtr native__this, IntPtr native_scannerConfig)
		{
			global::Com.Zebra.Barcode.Sdk.Sms.ConfigHelper __this = global::Java.Lang.Object.GetObject<global::Com.Zebra.Barcode.Sdk.Sms.ConfigHelper> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			global::Com.Zebra.Barcode.Sdk.Sms.Entities.ScannerConfig? scannerConfig = global::Java.Lang.Object.GetObject<global::Com.Zebra.Barcode.Sdk.Sms.Entities.ScannerConfig> (native_scannerConfig, JniHandleOwnership.DoNotTransfer);
			// The managed list from the override is turned into a Java list reference through
			// JavaList, which is what a java.util.List return needs.
			IntPtr __ret = global::Android.Runtime.JavaList<global::Java.Lang.Integer>.ToLocalJniHandle (__this.GetExceptionList (scannerConfig!));
			return __ret;
		}

		static Delegate GetGetExceptionList_Lcom_zebra_barcode_sdk_sms_entities_ScannerConfig_Handler ()
		{
			if (cb_getExceptionList_Lcom_zebra_barcode_sdk_sms_entities_ScannerConfig_ == null)
				cb_getExceptionList_Lcom_zebra_barcode_sdk_sms_entities_ScannerConfig_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_L) n_GetExceptionList_Lcom_zebra_barcode_sdk_sms_entities_ScannerConfig_);
			return cb_getExceptionList_Lcom_zebra_barcode_sdk_sms_entities_ScannerConfig_;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.zebra.barcode.sdk.sms']/class[@name='ConfigHelper']/method[@name='getExceptionList' and count(parameter)=1 and parameter[1][@type='com.zebra.barcode.sdk.sms.entities.ScannerConfig']]"
		[global::Android.Runtime.Register ("getExceptionList", "(Lcom/zebra/barcode/sdk/sms/entities/ScannerConfig;)Ljava/util/List;", "GetGetExceptionList_Lcom_zebra_barcode_sdk_sms_entities_ScannerConfig_Handler")]
		public virtual unsafe global::System.Collections.Generic.IList<global::Java.Lang.Integer>? GetExceptionList (global::Com.Zebra.Barcode.Sdk.Sms.Entities.ScannerConfig scannerConfig)
		{
			// The return type in the descriptor is the raw java.util.List; the element type
			// Integer is set only on the managed side.
			const string __id = "getExceptionList.(Lcom/zebra/barcode/sdk/sms/entities/ScannerConfig;)Ljava/util/List;";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue ((scannerConfig == null) ? IntPtr.Zero : ((global::Java.Lang.Object) scannerConfig).Handle);
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
				// FromJniHandle wraps the returned Java list as a JavaList of Integer and takes
				// ownership of the local reference; the nullable return type allows for Java
				// returning null.
				return global::Android.Runtime.JavaList<global::Java.Lang.Integer>.FromJniHandle (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				global::System.GC.KeepAlive (scannerConfig);
			}
		}

#pragma warning disable 0169
		/// <summary>
		/// Delegate cache for loadConfiguration: one context reference in and one result reference
		/// out.
		/// </summary>
		static Delegate cb_loadConfiguration_Landroid_content_Context_;
#pragma warning restore 0169

		/// <summary>
		/// Called from Java when a managed subclass overrides LoadConfiguration; the context is
		/// wrapped without taking ownership of its reference.
		/// </summary>
		static IntPtr n_LoadConfiguration_Landroid_content_Context_ (IntPtr jnienv, IntPtr native__this, IntPtr native_context)
		{
			global::Com.Zebra.Barcode.Sdk.Sms.ConfigHelper __this = global::Java.Lang.Object.GetObject<global::Com.Zebra.Barcode.Sdk.Sms.ConfigHelper> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			global::Android.Content.Context? context = global::Java.Lang.Object.GetObject<global::Android.Content.Context> (native_context, JniHandleOwnership.DoNotTransfer);
			// The result object from the override is returned to Java as a new local reference.
			IntPtr __ret = JNIEnv.ToLocalJniHandle (__this.LoadConfiguration (context!));
			return __ret;
		}

		static Delegate GetLoadConfiguration_Landroid_content_Context_Handler ()
		{
			if (cb_loadConfiguration_Landroid_content_Context_ == null)
				cb_loadConfiguration_Landroid_content_Context_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_L) n_LoadConfiguration_Landroid_content_Context_);
			return cb_loadConfiguration_Landroid_content_Context_;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.zebra.barcode.sdk.sms']/class[@name='ConfigHelper']/method[@name='loadConfiguration' and count(parameter)=1 and parameter[1][@type='android.content.Context']]"
		[global::Android.Runtime.Register ("loadConfiguration", "(Landroid/content/Context;)Lcom/zebra/scannercontrol/DCSSDKDefs$DCSSDK_RESULT;", "GetLoadConfiguration_Landroid_content_Context_Handler")]
		public virtual unsafe global::Com.Zebra.Scannercontrol.DCSSDKDefs.DCSSDK_RESULT LoadConfiguration (global::Android.Content.Context context)
		{
			// The descriptor shows a Context in and a nested DCSSDK_RESULT object out, so the
			// result is an object to wrap, not a primitive.
			const string __id = "loadConfiguration.(Landroid/content/Context;)Lcom/zebra/scannercontrol/DCSSDKDefs$DCSSDK_RESULT;";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				// The parameter is declared non-nullable, but a null is still marshaled as a zero
				// handle instead of being rejected here.
				__args [0] = new JniArgumentValue ((context == null) ? IntPtr.Zero : ((global::Java.Lang.Object) context).Handle);
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
				return global::Java.Lang.Object.GetObject<global::Com.Zebra.Scannercontrol.DCSSDKDefs.DCSSDK_RESULT> (__rm.Handle, JniHandleOwnership.TransferLocalRef)!;
			} finally {
				global::System.GC.KeepAlive (context);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.zebra.barcode.sdk.sms']/class[@name='ConfigHelper']/method[@name='loadXMLFromString' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[global::Android.Runtime.Register ("loadXMLFromString", "(Ljava/lang/String;)Lorg/w3c/dom/Document;", "")]
		public static unsafe global::Org.W3c.Dom.IDocument? LoadXMLFromString (string xml)
		{
			IntPtr native_xml = JNIEnv.NewString (xml);
			const string __id = "loadXMLFromString.(Ljava/lang/String;)Lorg/w3c/dom/Document;";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_xml);
				// StaticMethods.InvokeObjectMethod calls on the class rather than an instance, so
				// no this reference is passed.
				var __rm = _members.StaticMethods.InvokeObjectMethod (__id, __args);
				// The Java result is an org.w3c.dom.Document, and GetObject returns it through the
				// IDocument interface wrapper.
				return global::Java.Lang.Object.GetObject<global::Org.W3c.Dom.IDocument> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				JNIEnv.DeleteLocalRef (native_xml);
			}
		}

#pragma warning disable 0169
		/// <summary>
		/// Delegate cache for prepareAttributeStoreInXML: an int and a string reference in, a
		/// string reference out.
		/// </summary>
		static Delegate cb_prepareAttributeStoreInXML_ILjava_lang_String_;
#pragma warning restore 0169

		/// <summary>
		/// Java calls this for a managed override of PrepareAttributeStoreInXML; the int scannerId
		/// needs no conversion, only the string is read.
		/// </summary>
		static IntPtr n_PrepareAttributeStoreInXML_ILjava_lang_String_ (IntPtr jnienv, IntPtr native__this, int scannerId, IntPtr native_attributes)
		{
			global::Com.Zebra.Barcode.Sdk.Sms.ConfigHelper __this = global::Java.Lang.Object.GetObject<global::Com.Zebra.Barcode.Sdk.Sms.ConfigHelper> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			string? attributes = JNIEnv.GetString (native_attributes, JniHandleOwnership.DoNotTransfer);
			// The managed result string is copied into a new Java string that the Java caller then
			// owns.
			IntPtr __ret = JNIEnv.NewString (__this.PrepareAttributeStoreInXML (scannerId, attributes!));
			return __ret;
		}

		static Delegate GetPrepareAttributeStoreInXML_ILjava_lang_String_Handler ()
		{
			if (cb_prepareAttributeStoreInXML_ILjava_lang_String_ == null)
				cb_prepareAttributeStoreInXML_ILjava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPIL_L) n_PrepareAttributeStoreInXML_ILjava_lang_String_);
			return cb_prepareAttributeStoreInXML_ILjava_lang_String_;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.zebra.barcode.sdk.sms']/class[@name='ConfigHelper']/method[@name='prepareAttributeStoreInXML' and count(parameter)=2 and parameter[1][@type='int'] and parameter[2][@type='java.lang.String']]"
		[global::Android.Runtime.Register ("prepareAttributeStoreInXML", "(ILjava/lang/String;)Ljava/lang/String;", "GetPrepareAttributeStoreInXML_ILjava_lang_String_Handler")]
		public virtual unsafe string PrepareAttributeStoreInXML (int scannerId, string attributes)
		{
			IntPtr native_attributes = JNIEnv.NewString (attributes);
			const string __id = "prepareAttributeStoreInXML.(ILjava/lang/String;)Ljava/lang/String;";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue (scannerId);
				__args [1] = new JniArgumentValue (native_attributes);
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
				// The returned Java string is copied to .NET and its local reference released,
				// while the input string is deleted in finally.
				return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef)!;
			} finally {
				JNIEnv.DeleteLocalRef (native_attributes);
			}
		}

#pragma warning disable 0169
		static Delegate cb_validateConfigurationSelfHash_Ljava_lang_String_;
#pragma warning restore 0169

		/// <summary>
		/// Returns a plain bool; the _JniMarshal_PPL_Z shape in the handler marks the Java boolean
		/// return.
		/// </summary>
		static bool n_ValidateConfigurationSelfHash_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_filePath)
		{
			global::Com.Zebra.Barcode.Sdk.Sms.ConfigHelper __this = global::Java.Lang.Object.GetObject<global::Com.Zebra.Barcode.Sdk.Sms.ConfigHelper> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			string? filePath = JNIEnv.GetString (native_filePath, JniHandleOwnership.DoNotTransfer);
			bool __ret = __this.ValidateConfigurationSelfHash (filePath!);
			return __ret;
		}

		static Delegate GetValidateConfigurationSelfHash_Ljava_lang_String_Handler ()
		{
			if (cb_validateConfigurationSelfHash_Ljava_lang_String_ == null)
				cb_validateConfigurationSelfHash_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_Z) n_ValidateConfigurationSelfHash_Ljava_lang_String_);
			return cb_validateConfigurationSelfHash_Ljava_lang_String_;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.zebra.barcode.sdk.sms']/class[@name='ConfigHelper']/method[@name='validateConfigurationSelfHash' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[global::Android.Runtime.Register ("validateConfigurationSelfHash", "(Ljava/lang/String;)Z", "GetValidateConfigurationSelfHash_Ljava_lang_String_Handler")]
		public virtual unsafe bool ValidateConfigurationSelfHash (string filePath)
		{
			// The path string is the only reference made for this call, and it is deleted in
			// finally.
			IntPtr native_filePath = JNIEnv.NewString (filePath);
			const string __id = "validateConfigurationSelfHash.(Ljava/lang/String;)Z";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_filePath);
				// InvokeVirtualBooleanMethod returns the Java boolean directly, so there is no
				// result reference to wrap or release.
				var __rm = _members.InstanceMethods.InvokeVirtualBooleanMethod (__id, this, __args);
				return __rm;
			} finally {
				JNIEnv.DeleteLocalRef (native_filePath);
			}
		}

#pragma warning disable 0169
		/// <summary>
		/// Delegate cache for validateScannerModel: a list reference and a string reference in, a
		/// boolean out.
		/// </summary>
		static Delegate cb_validateScannerModel_Ljava_util_List_Ljava_lang_String_;
#pragma warning restore 0169

		static bool n_ValidateScannerModel_Ljava_util_List_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_scannerModels, IntPtr native_currentScannerModel)
		{
			global::Com.Zebra.Barcode.Sdk.Sms.ConfigHelper __this = global::Java.Lang.Object.GetObject<global::Com.Zebra.Barcode.Sdk.Sms.ConfigHelper> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// The incoming java.util.List is wrapped as a list of ScannerConfigModel without
			// taking ownership, since the Java caller still owns that reference.
			global::System.Collections.Generic.IList<global::Com.Zebra.Barcode.Sdk.Sms.Entities.ScannerConfigModel>? scannerModels = global::Android.Runtime.JavaList<global::Com.Zebra.Barcode.Sdk.Sms.Entities.ScannerConfigModel>.FromJniHandle (native_scannerModels, JniHandleOwnership.DoNotTransfer)!;
			string? currentScannerModel = JNIEnv.GetString (native_currentScannerModel, JniHandleOwnership.DoNotTransfer);
			bool __ret = __this.ValidateScannerModel (scannerModels!, currentScannerModel!);
			return __ret;
		}

		static Delegate GetValidateScannerModel_Ljava_util_List_Ljava_lang_String_Handler ()
		{
			if (cb_validateScannerModel_Ljava_util_List_Ljava_lang_String_ == null)
				cb_validateScannerModel_Ljava_util_List_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLL_Z) n_ValidateScannerModel_Ljava_util_List_Ljava_lang_String_);
			return cb_validateScannerModel_Ljava_util_List_Ljava_lang_String_;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.zebra.barcode.sdk.sms']/class[@name='ConfigHelper']/method[@name='validateScannerModel' and count(parameter)=2 and parameter[1][@type='java.util.List&lt;com.zebra.barcode.sdk.sms.entities.ScannerConfigModel&gt;'] and parameter[2][@type='java.lang.String']]"
		[global::Android.Runtime.Register ("validateScannerModel", "(Ljava/util/List;Ljava/lang/String;)Z", "GetValidateScannerModel_Ljava_util_List_Ljava_lang_String_Handler")]
		public virtual unsafe bool ValidateScannerModel (global::System.Collections.Generic.IList<global::Com.Zebra.Barcode.Sdk.Sms.Entities.ScannerConfigModel> scannerModels, string currentScannerModel)
		{
			// The managed list is turned into a Java list reference through JavaList; that local
			// reference is deleted in finally like the string.
			IntPtr native_scannerModels = global::Android.Runtime.JavaList<global::Com.Zebra.Barcode.Sdk.Sms.Entities.ScannerConfigModel>.ToLocalJniHandle (scannerModels);
			IntPtr native_currentScannerModel = JNIEnv.NewString (currentScannerModel);
			const string __id = "validateScannerModel.(Ljava/util/List;Ljava/lang/String;)Z";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue (native_scannerModels);
				__args [1] = new JniArgumentValue (native_currentScannerModel);
				var __rm = _members.InstanceMethods.InvokeVirtualBooleanMethod (__id, this, __args);
				return __rm;
			} finally {
				JNIEnv.DeleteLocalRef (native_scannerModels);
				JNIEnv.DeleteLocalRef (native_currentScannerModel);
				// The managed list is kept alive until the call returns, because the Java list
				// reference was made from it.
				global::System.GC.KeepAlive (scannerModels);
			}
		}

		/// <summary>
		/// The single table every member above uses to find its Java class, methods and fields; the
		/// class name must match the Java class exactly, or every lookup in this type fails.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/zebra/barcode/sdk/sms/ConfigHelper", typeof (ConfigHelper));
	}
}
