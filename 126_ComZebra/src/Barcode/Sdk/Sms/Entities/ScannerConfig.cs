/*
 * Wraps a Java configuration object holding three strings, two lists of ScannerConfigAttribute and
 * one ScannerConfigMetaData object, and exposes each as a nullable managed property. Every getter
 * calls the Java accessor through the shared _members and converts the returned local reference.
 * Strings go through GetString, lists through JavaList wrappers and the metadata object through
 * GetObject. Every setter turns the value into a JNI argument, calls the Java setter and then
 * frees any local reference it created, keeping reference-type arguments alive until the call
 * returns. The cached delegates and n_ methods carry calls from Java back into the managed
 * properties, using borrowed references.
 */
using System;
using System.Collections.Generic;
using Android.Runtime;
using Java.Interop;

namespace Com.Zebra.Barcode.Sdk.Sms.Entities
{
	// Metadata.xml XPath class reference: path="/api/package[@name='com.zebra.barcode.sdk.sms.entities']/class[@name='ScannerConfig']"
	[global::Android.Runtime.Register ("com/zebra/barcode/sdk/sms/entities/ScannerConfig", DoNotGenerateAcw=true)]
	public class ScannerConfig : global::Java.Lang.Object {
		/// <summary>
		/// One shared lookup for the Java class and its method IDs. The accessors, the constructor,
		/// class_ref and the threshold properties all read from it.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/zebra/barcode/sdk/sms/entities/ScannerConfig", typeof (ScannerConfig));

		/// <summary>
		/// JNI class handle for the wrapped Java class.
		/// </summary>
		internal static IntPtr class_ref {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// ThresholdClass and ThresholdType expose the Java class and managed type this wrapper
		/// declares, both taken from _members.
		/// </summary>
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
		/// Used when a Java object already exists and needs a managed wrapper. The transfer
		/// argument decides whether the given reference is adopted or left to its owner.
		/// </summary>
		protected ScannerConfig (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.zebra.barcode.sdk.sms.entities']/class[@name='ScannerConfig']/method[@name='getAppVersion' and count(parameter)=0]"
		public virtual unsafe string? AppVersion {
			[Register ("getAppVersion", "()Ljava/lang/String;", "GetGetAppVersionHandler")]
			get {
				const string __id = "getAppVersion.()Ljava/lang/String;";
				try {
					// The id string pairs the Java method name with its JNI signature and is the
					// key into the method ID cache.
					var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
					// Copies the Java string into a .NET string and frees the local reference,
					// because TransferLocalRef hands its ownership to GetString.
					return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
			[Register ("setAppVersion", "(Ljava/lang/String;)V", "GetSetAppVersion_Ljava_lang_String_Handler")]
			set {
				const string __id = "setAppVersion.(Ljava/lang/String;)V";
				// Local reference owned here, so it must be deleted below.
				var native_value = JNIEnv.NewString (value);
				try {
					var __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue (native_value);
					_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
				} finally {
					// In finally so the reference is released even if the Java call throws.
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.zebra.barcode.sdk.sms.entities']/class[@name='ScannerConfig']/method[@name='getAttrList' and count(parameter)=0]"
		public virtual unsafe global::System.Collections.Generic.IList<ScannerConfigAttribute>? AttrList {
			[Register ("getAttrList", "()Ljava/util/ArrayList;", "GetGetAttrListHandler")]
			get {
				const string __id = "getAttrList.()Ljava/util/ArrayList;";
				try {
					// The Java getter declares java.util.ArrayList as its return type.
					var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
					// Wraps the returned list reference as an IList of ScannerConfigAttribute.
					// TransferLocalRef gives the local reference to the wrapper, so nothing is
					// freed here.
					return global::Android.Runtime.JavaList<global::Com.Zebra.Barcode.Sdk.Sms.Entities.ScannerConfigAttribute>.FromJniHandle (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
			[Register ("setAttrList", "(Ljava/util/ArrayList;)V", "GetSetAttrList_Ljava_util_ArrayList_Handler")]
			set {
				const string __id = "setAttrList.(Ljava/util/ArrayList;)V";
				// Turns the managed list into a local JNI reference to a Java list that can be
				// passed to setAttrList.
				var native_value = global::Android.Runtime.JavaList<global::Com.Zebra.Barcode.Sdk.Sms.Entities.ScannerConfigAttribute>.ToLocalJniHandle (value);
				try {
					var __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue (native_value);
					_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
				} finally {
					// Deletes the local list reference once the Java setter has returned or
					// thrown.
					JNIEnv.DeleteLocalRef (native_value);
					// Keeps the managed list reachable until after the JNI call, so its Java side
					// is not collected while Java still uses it.
					global::System.GC.KeepAlive (value);
				}
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.zebra.barcode.sdk.sms.entities']/class[@name='ScannerConfig']/method[@name='getExtendedAttrList' and count(parameter)=0]"
		public virtual unsafe global::System.Collections.Generic.IList<ScannerConfigAttribute>? ExtendedAttrList {
			[Register ("getExtendedAttrList", "()Ljava/util/ArrayList;", "GetGetExtendedAttrListHandler")]
			get {
				const string __id = "getExtendedAttrList.()Ljava/util/ArrayList;";
				try {
					// Same conversion as AttrList, for the extended attribute list.
					var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
					return global::Android.Runtime.JavaList<global::Com.Zebra.Barcode.Sdk.Sms.Entities.ScannerConfigAttribute>.FromJniHandle (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
			[Register ("setExtendedAttrList", "(Ljava/util/ArrayList;)V", "GetSetExtendedAttrList_Ljava_util_ArrayList_Handler")]
			set {
				const string __id = "setExtendedAttrList.(Ljava/util/ArrayList;)V";
				// Local reference created for this one call and deleted in finally.
				var native_value = global::Android.Runtime.JavaList<global::Com.Zebra.Barcode.Sdk.Sms.Entities.ScannerConfigAttribute>.ToLocalJniHandle (value);
				try {
					var __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue (native_value);
					_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
				} finally {
					JNIEnv.DeleteLocalRef (native_value);
					// Holds the managed list alive across the native call.
					global::System.GC.KeepAlive (value);
				}
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.zebra.barcode.sdk.sms.entities']/class[@name='ScannerConfig']/method[@name='getSCNCNFGMetaData' and count(parameter)=0]"
		public virtual unsafe global::Com.Zebra.Barcode.Sdk.Sms.Entities.ScannerConfigMetaData? SCNCNFGMetaData {
			[Register ("getSCNCNFGMetaData", "()Lcom/zebra/barcode/sdk/sms/entities/ScannerConfigMetaData;", "GetGetSCNCNFGMetaDataHandler")]
			get {
				const string __id = "getSCNCNFGMetaData.()Lcom/zebra/barcode/sdk/sms/entities/ScannerConfigMetaData;";
				try {
					// Returns a local reference to the Java metadata object.
					var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
					// GetObject yields the managed wrapper for that Java object and takes
					// ownership of the local reference.
					return global::Java.Lang.Object.GetObject<global::Com.Zebra.Barcode.Sdk.Sms.Entities.ScannerConfigMetaData> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
			[Register ("setSCNCNFGMetaData", "(Lcom/zebra/barcode/sdk/sms/entities/ScannerConfigMetaData;)V", "GetSetSCNCNFGMetaData_Lcom_zebra_barcode_sdk_sms_entities_ScannerConfigMetaData_Handler")]
			set {
				const string __id = "setSCNCNFGMetaData.(Lcom/zebra/barcode/sdk/sms/entities/ScannerConfigMetaData;)V";
				try {
					var __args = stackalloc JniArgumentValue [1];
					// A null value is sent as IntPtr.Zero, which Java receives as null. Otherwise
					// the object's existing handle is passed as is. No new reference is created
					// here, so nothing needs deleting.
					__args [0] = new JniArgumentValue ((value == null) ? IntPtr.Zero : ((global::Java.Lang.Object) value).Handle);
					_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
				} finally {
					// The argument is the object's own handle, so the object must stay alive until
					// setSCNCNFGMetaData returns.
					global::System.GC.KeepAlive (value);
				}
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.zebra.barcode.sdk.sms.entities']/class[@name='ScannerConfig']/method[@name='getSelfHash' and count(parameter)=0]"
		public virtual unsafe string? SelfHash {
			[Register ("getSelfHash", "()Ljava/lang/String;", "GetGetSelfHashHandler")]
			get {
				const string __id = "getSelfHash.()Ljava/lang/String;";
				try {
					// Java returns the hash as a string local reference.
					var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
					// GetString copies the text and frees that local reference.
					return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
			[Register ("setSelfHash", "(Ljava/lang/String;)V", "GetSetSelfHash_Ljava_lang_String_Handler")]
			set {
				const string __id = "setSelfHash.(Ljava/lang/String;)V";
				// Converts the managed string into a Java string for the argument array.
				var native_value = JNIEnv.NewString (value);
				try {
					var __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue (native_value);
					_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
				} finally {
					// Frees the Java string after the setter call.
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.zebra.barcode.sdk.sms.entities']/class[@name='ScannerConfig']/method[@name='getVersion' and count(parameter)=0]"
		public virtual unsafe string? Version {
			[Register ("getVersion", "()Ljava/lang/String;", "GetGetVersionHandler")]
			get {
				const string __id = "getVersion.()Ljava/lang/String;";
				try {
					// Virtual call into getVersion on the Java object.
					var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
					// Ownership of the local reference passes to GetString.
					return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
			[Register ("setVersion", "(Ljava/lang/String;)V", "GetSetVersion_Ljava_lang_String_Handler")]
			set {
				const string __id = "setVersion.(Ljava/lang/String;)V";
				// New local Java string, owned until the finally block.
				var native_value = JNIEnv.NewString (value);
				try {
					var __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue (native_value);
					_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
				} finally {
					// Releases the argument string whether or not setVersion succeeded.
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.zebra.barcode.sdk.sms.entities']/class[@name='ScannerConfig']/constructor[@name='ScannerConfig' and count(parameter)=0]"
		[Register (".ctor", "()V", "")]
		public unsafe ScannerConfig () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// Skips Java construction when a handle is already attached, so only one Java object
			// backs this wrapper.
			if (Handle != IntPtr.Zero)
				return;

			try {
				// Creates the Java object for the runtime type, which may be a subclass.
				var __r = _members.InstanceMethods.StartCreateInstance ("()V", GetType (), null);
				// Adopts the local reference, so the wrapper owns the new Java object.
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				// Runs the Java no-argument constructor only after the handle is set, in this
				// order.
				_members.InstanceMethods.FinishCreateInstance ("()V", this, null);
			} finally {
			}
		}

		/// <summary>
		/// Cached callback delegate for getAppVersion calls coming from Java.
		/// </summary>
		static Delegate? cb_getAppVersion;
#pragma warning disable 0169
		static Delegate GetGetAppVersionHandler ()
		{
			// Created on first request and reused afterwards.
			if (cb_getAppVersion == null)
				cb_getAppVersion = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetAppVersion);
			return cb_getAppVersion;
		}

		static IntPtr n_GetAppVersion (IntPtr jnienv, IntPtr native__this)
		{
			// Borrowed receiver reference; the managed peer is found without taking ownership.
			var __this = global::Java.Lang.Object.GetObject<Com.Zebra.Barcode.Sdk.Sms.Entities.ScannerConfig> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The result string goes back to Java as a fresh local reference.
			return JNIEnv.NewString (__this.AppVersion);
		}
#pragma warning restore 0169

		static Delegate? cb_setAppVersion_Ljava_lang_String_;
#pragma warning disable 0169
		static Delegate GetSetAppVersion_Ljava_lang_String_Handler ()
		{
			if (cb_setAppVersion_Ljava_lang_String_ == null)
				cb_setAppVersion_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SetAppVersion_Ljava_lang_String_);
			return cb_setAppVersion_Ljava_lang_String_;
		}

		static void n_SetAppVersion_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_appVersion)
		{
			var __this = global::Java.Lang.Object.GetObject<Com.Zebra.Barcode.Sdk.Sms.Entities.ScannerConfig> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The incoming Java string is only read, because the JNI caller still owns it.
			var appVersion = JNIEnv.GetString (native_appVersion, JniHandleOwnership.DoNotTransfer);
			// Assigns through the virtual property, so a managed override runs if present.
			__this.AppVersion = appVersion;
		}
#pragma warning restore 0169

		/// <summary>
		/// Delegate cache for Java calls to getAttrList.
		/// </summary>
		static Delegate? cb_getAttrList;
#pragma warning disable 0169
		static Delegate GetGetAttrListHandler ()
		{
			// Builds the delegate from n_GetAttrList the first time it is requested.
			if (cb_getAttrList == null)
				cb_getAttrList = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetAttrList);
			return cb_getAttrList;
		}

		static IntPtr n_GetAttrList (IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<Com.Zebra.Barcode.Sdk.Sms.Entities.ScannerConfig> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Converts the managed list back to a local Java list reference for the caller.
			return global::Android.Runtime.JavaList<global::Com.Zebra.Barcode.Sdk.Sms.Entities.ScannerConfigAttribute>.ToLocalJniHandle (__this.AttrList);
		}
#pragma warning restore 0169

		static Delegate? cb_setAttrList_Ljava_util_ArrayList_;
#pragma warning disable 0169
		static Delegate GetSetAttrList_Ljava_util_ArrayList_Handler ()
		{
			if (cb_setAttrList_Ljava_util_ArrayList_ == null)
				cb_setAttrList_Ljava_util_ArrayList_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SetAttrList_Ljava_util_ArrayList_);
			return cb_setAttrList_Ljava_util_ArrayList_;
		}

		static void n_SetAttrList_Ljava_util_ArrayList_ (IntPtr jnienv, IntPtr native__this, IntPtr native_attrList)
		{
			var __this = global::Java.Lang.Object.GetObject<Com.Zebra.Barcode.Sdk.Sms.Entities.ScannerConfig> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Wraps the caller's list without adopting its reference.
			var attrList = global::Android.Runtime.JavaList<global::Com.Zebra.Barcode.Sdk.Sms.Entities.ScannerConfigAttribute>.FromJniHandle (native_attrList, JniHandleOwnership.DoNotTransfer);
			// Stores through the managed setter, which calls the Java setAttrList unless
			// overridden.
			__this.AttrList = attrList;
		}
#pragma warning restore 0169

		/// <summary>
		/// Delegate cache for Java calls to getExtendedAttrList.
		/// </summary>
		static Delegate? cb_getExtendedAttrList;
#pragma warning disable 0169
		static Delegate GetGetExtendedAttrListHandler ()
		{
			if (cb_getExtendedAttrList == null)
				cb_getExtendedAttrList = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetExtendedAttrList);
			return cb_getExtendedAttrList;
		}

		static IntPtr n_GetExtendedAttrList (IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<Com.Zebra.Barcode.Sdk.Sms.Entities.ScannerConfig> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Same return path as n_GetAttrList, for the extended list.
			return global::Android.Runtime.JavaList<global::Com.Zebra.Barcode.Sdk.Sms.Entities.ScannerConfigAttribute>.ToLocalJniHandle (__this.ExtendedAttrList);
		}
#pragma warning restore 0169

		static Delegate? cb_setExtendedAttrList_Ljava_util_ArrayList_;
#pragma warning disable 0169
		static Delegate GetSetExtendedAttrList_Ljava_util_ArrayList_Handler ()
		{
			if (cb_setExtendedAttrList_Ljava_util_ArrayList_ == null)
				cb_setExtendedAttrList_Ljava_util_ArrayList_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SetExtendedAttrList_Ljava_util_ArrayList_);
			return cb_setExtendedAttrList_Ljava_util_ArrayList_;
		}

		static void n_SetExtendedAttrList_Ljava_util_ArrayList_ (IntPtr jnienv, IntPtr native__this, IntPtr native_extendedAttrList)
		{
			var __this = global::Java.Lang.Object.GetObject<Com.Zebra.Barcode.Sdk.Sms.Entities.ScannerConfig> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// DoNotTransfer leaves the argument reference with the JNI caller.
			var extendedAttrList = global::Android.Runtime.JavaList<global::Com.Zebra.Barcode.Sdk.Sms.Entities.ScannerConfigAttribute>.FromJniHandle (native_extendedAttrList, JniHandleOwnership.DoNotTransfer);
			__this.ExtendedAttrList = extendedAttrList;
		}
#pragma warning restore 0169

		/// <summary>
		/// Delegate cache for Java calls to getSCNCNFGMetaData.
		/// </summary>
		static Delegate? cb_getSCNCNFGMetaData;
#pragma warning disable 0169
		static Delegate GetGetSCNCNFGMetaDataHandler ()
		{
			if (cb_getSCNCNFGMetaData == null)
				cb_getSCNCNFGMetaData = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetSCNCNFGMetaData);
			return cb_getSCNCNFGMetaData;
		}

		static IntPtr n_GetSCNCNFGMetaData (IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<Com.Zebra.Barcode.Sdk.Sms.Entities.ScannerConfig> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Returns the metadata object's Java peer to the caller as a local reference.
			return JNIEnv.ToLocalJniHandle (__this.SCNCNFGMetaData);
		}
#pragma warning restore 0169

		static Delegate? cb_setSCNCNFGMetaData_Lcom_zebra_barcode_sdk_sms_entities_ScannerConfigMetaData_;
#pragma warning disable 0169
		static Delegate GetSetSCNCNFGMetaData_Lcom_zebra_barcode_sdk_sms_entities_ScannerConfigMetaData_Handler ()
		{
			if (cb_setSCNCNFGMetaData_Lcom_zebra_barcode_sdk_sms_entities_ScannerConfigMetaData_ == null)
				cb_setSCNCNFGMetaData_Lcom_zebra_barcode_sdk_sms_entities_ScannerConfigMetaData_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SetSCNCNFGMetaData_Lcom_zebra_barcode_sdk_sms_entities_ScannerConfigMetaData_);
			return cb_setSCNCNFGMetaData_Lcom_zebra_barcode_sdk_sms_entities_ScannerConfigMetaData_;
		}

		static void n_SetSCNCNFGMetaData_Lcom_zebra_barcode_sdk_sms_entities_ScannerConfigMetaData_ (IntPtr jnienv, IntPtr native__this, IntPtr native_scannerConfigMetaData)
		{
			var __this = global::Java.Lang.Object.GetObject<Com.Zebra.Barcode.Sdk.Sms.Entities.ScannerConfig> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Looks up or creates the managed wrapper for the argument object without taking its
			// reference.
			var scannerConfigMetaData = global::Java.Lang.Object.GetObject<Com.Zebra.Barcode.Sdk.Sms.Entities.ScannerConfigMetaData> (native_scannerConfigMetaData, JniHandleOwnership.DoNotTransfer);
			// The ! only silences nullable analysis. A null argument reaches the setter, which
			// passes IntPtr.Zero to Java.
			__this.SCNCNFGMetaData = scannerConfigMetaData!;
		}
#pragma warning restore 0169

		/// <summary>
		/// Delegate cache for Java calls to getSelfHash.
		/// </summary>
		static Delegate? cb_getSelfHash;
#pragma warning disable 0169
		static Delegate GetGetSelfHashHandler ()
		{
			if (cb_getSelfHash == null)
				cb_getSelfHash = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetSelfHash);
			return cb_getSelfHash;
		}

		static IntPtr n_GetSelfHash (IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<Com.Zebra.Barcode.Sdk.Sms.Entities.ScannerConfig> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Reads the property and returns the hash to Java as a new local string.
			return JNIEnv.NewString (__this.SelfHash);
		}
#pragma warning restore 0169

		static Delegate? cb_setSelfHash_Ljava_lang_String_;
#pragma warning disable 0169
		static Delegate GetSetSelfHash_Ljava_lang_String_Handler ()
		{
			if (cb_setSelfHash_Ljava_lang_String_ == null)
				cb_setSelfHash_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SetSelfHash_Ljava_lang_String_);
			return cb_setSelfHash_Ljava_lang_String_;
		}

		static void n_SetSelfHash_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_selfHash)
		{
			var __this = global::Java.Lang.Object.GetObject<Com.Zebra.Barcode.Sdk.Sms.Entities.ScannerConfig> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			var selfHash = JNIEnv.GetString (native_selfHash, JniHandleOwnership.DoNotTransfer);
			// Writes through the virtual property after copying the borrowed string.
			__this.SelfHash = selfHash;
		}
#pragma warning restore 0169

		/// <summary>
		/// Delegate cache for Java calls to getVersion.
		/// </summary>
		static Delegate? cb_getVersion;
#pragma warning disable 0169
		static Delegate GetGetVersionHandler ()
		{
			if (cb_getVersion == null)
				cb_getVersion = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetVersion);
			return cb_getVersion;
		}

		static IntPtr n_GetVersion (IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<Com.Zebra.Barcode.Sdk.Sms.Entities.ScannerConfig> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Returns the version as a fresh Java string reference.
			return JNIEnv.NewString (__this.Version);
		}
#pragma warning restore 0169

		static Delegate? cb_setVersion_Ljava_lang_String_;
#pragma warning disable 0169
		static Delegate GetSetVersion_Ljava_lang_String_Handler ()
		{
			if (cb_setVersion_Ljava_lang_String_ == null)
				cb_setVersion_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SetVersion_Ljava_lang_String_);
			return cb_setVersion_Ljava_lang_String_;
		}

		static void n_SetVersion_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_version)
		{
			var __this = global::Java.Lang.Object.GetObject<Com.Zebra.Barcode.Sdk.Sms.Entities.ScannerConfig> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Copies the caller's string without taking ownership of its reference.
			var version = JNIEnv.GetString (native_version, JniHandleOwnership.DoNotTransfer);
			// Assigns through the managed property, reaching setVersion unless a subclass
			// overrides it.
			__this.Version = version;
		}
#pragma warning restore 0169
	}
}
