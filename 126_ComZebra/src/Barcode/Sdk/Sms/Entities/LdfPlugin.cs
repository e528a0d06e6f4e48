/*
 * Wraps a Java object that holds two text values, a model list and a plugin path, and exposes them
 * to managed code as nullable string properties. Each getter and setter calls the matching Java
 * accessor through JNI. Along the way it converts between .NET strings and Java string references
 * and frees any temporary local reference it created. The cached delegates and n_ methods carry
 * calls the other way: when Java calls an accessor, the n_ method finds the managed peer and runs
 * the property on it.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Zebra.Barcode.Sdk.Sms.Entities
{
	// Metadata.xml XPath class reference: path="/api/package[@name='com.zebra.barcode.sdk.sms.entities']/class[@name='LdfPlugin']"
	[global::Android.Runtime.Register ("com/zebra/barcode/sdk/sms/entities/LdfPlugin", DoNotGenerateAcw=true)]
	public class LdfPlugin : global::Java.Lang.Object {
		/// <summary>
		/// Resolves the Java class by its JNI name and caches method IDs for the accessors. Every
		/// property, the constructor and class_ref go through this one static instance.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/zebra/barcode/sdk/sms/entities/LdfPlugin", typeof (LdfPlugin));

		/// <summary>
		/// Raw JNI class handle, taken from the same peer members the accessors use.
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
		/// ThresholdClass and ThresholdType report the Java class handle and managed type this
		/// wrapper is bound to, both read from _members.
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
		/// Wraps an existing Java object handle, for example when the runtime builds a peer for an
		/// object returned from Java. The transfer argument says whether this wrapper takes over
		/// the reference it is given.
		/// </summary>
		protected LdfPlugin (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.zebra.barcode.sdk.sms.entities']/class[@name='LdfPlugin']/method[@name='getModelList' and count(parameter)=0]"
		public virtual unsafe string? ModelList {
			[Register ("getModelList", "()Ljava/lang/String;", "GetGetModelListHandler")]
			get {
				const string __id = "getModelList.()Ljava/lang/String;";
				try {
					// Dispatches virtually on the Java side, and the result arrives as a JNI local
					// reference.
					var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
					// TransferLocalRef lets GetString free that local reference after copying the
					// text, so repeated reads do not pile up local references.
					return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
			[Register ("setModelList", "(Ljava/lang/String;)V", "GetSetModelList_Ljava_lang_String_Handler")]
			set {
				const string __id = "setModelList.(Ljava/lang/String;)V";
				// Creates a new Java string as a local reference owned by this setter.
				var native_value = JNIEnv.NewString (value);
				try {
					var __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue (native_value);
					_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
				} finally {
					// Released in finally, so the local reference is freed even when the Java
					// setter throws.
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.zebra.barcode.sdk.sms.entities']/class[@name='LdfPlugin']/method[@name='getPluginPath' and count(parameter)=0]"
		public virtual unsafe string? PluginPath {
			[Register ("getPluginPath", "()Ljava/lang/String;", "GetGetPluginPathHandler")]
			get {
				const string __id = "getPluginPath.()Ljava/lang/String;";
				try {
					var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
					return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
			[Register ("setPluginPath", "(Ljava/lang/String;)V", "GetSetPluginPath_Ljava_lang_String_Handler")]
			set {
				const string __id = "setPluginPath.(Ljava/lang/String;)V";
				var native_value = JNIEnv.NewString (value);
				try {
					var __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue (native_value);
					_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
				} finally {
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.zebra.barcode.sdk.sms.entities']/class[@name='LdfPlugin']/constructor[@name='LdfPlugin' and count(parameter)=0]"
		[Register (".ctor", "()V", "")]
		public unsafe LdfPlugin () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A nonzero Handle means a Java peer is already attached, so no second Java instance
			// is created.
			if (Handle != IntPtr.Zero)
				return;

			try {
				// GetType() lets a managed subclass create its own registered Java class. The
				// handle must be set before FinishCreateInstance runs the Java constructor on it.
				var __r = _members.InstanceMethods.StartCreateInstance ("()V", GetType (), null);
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance ("()V", this, null);
			} finally {
			}
		}

		/// <summary>
		/// Delegate for Java-to-managed calls of getModelList. It is built once by the handler
		/// below and held in a static field so it stays reachable while Java may call it.
		/// </summary>
		static Delegate? cb_getModelList;
#pragma warning disable 0169
		static Delegate GetGetModelListHandler ()
		{
			// Lazy creation; later requests return the same delegate.
			if (cb_getModelList == null)
				cb_getModelList = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetModelList);
			return cb_getModelList;
		}

		static IntPtr n_GetModelList (IntPtr jnienv, IntPtr native__this)
		{
			// DoNotTransfer because the receiver reference belongs to the JNI call. The lookup
			// only finds the managed peer and takes no ownership.
			var __this = global::Java.Lang.Object.GetObject<Com.Zebra.Barcode.Sdk.Sms.Entities.LdfPlugin> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Reads through the virtual property, so a managed override is honoured, then hands
			// Java a new local string reference.
			return JNIEnv.NewString (__this.ModelList);
		}
#pragma warning restore 0169

		static Delegate? cb_setModelList_Ljava_lang_String_;
#pragma warning disable 0169
		static Delegate GetSetModelList_Ljava_lang_String_Handler ()
		{
			if (cb_setModelList_Ljava_lang_String_ == null)
				cb_setModelList_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SetModelList_Ljava_lang_String_);
			return cb_setModelList_Ljava_lang_String_;
		}

		static void n_SetModelList_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_modelList)
		{
			var __this = global::Java.Lang.Object.GetObject<Com.Zebra.Barcode.Sdk.Sms.Entities.LdfPlugin> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The argument reference is borrowed from the caller, so only its text is copied.
			var modelList = JNIEnv.GetString (native_modelList, JniHandleOwnership.DoNotTransfer);
			__this.ModelList = modelList;
		}
#pragma warning restore 0169

		static Delegate? cb_getPluginPath;
#pragma warning disable 0169
		static Delegate GetGetPluginPathHandler ()
		{
			if (cb_getPluginPath == null)
				cb_getPluginPath = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetPluginPath);
			return cb_getPluginPath;
		}

		static IntPtr n_GetPluginPath (IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<Com.Zebra.Barcode.Sdk.Sms.Entities.LdfPlugin> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Same path as n_GetModelList, for the plugin path.
			return JNIEnv.NewString (__this.PluginPath);
		}
#pragma warning restore 0169

		static Delegate? cb_setPluginPath_Ljava_lang_String_;
#pragma warning disable 0169
		static Delegate GetSetPluginPath_Ljava_lang_String_Handler ()
		{
			if (cb_setPluginPath_Ljava_lang_String_ == null)
				cb_setPluginPath_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SetPluginPath_Ljava_lang_String_);
			return cb_setPluginPath_Ljava_lang_String_;
		}

		static void n_SetPluginPath_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_pluginPath)
		{
			var __this = global::Java.Lang.Object.GetObject<Com.Zebra.Barcode.Sdk.Sms.Entities.LdfPlugin> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			var pluginPath = JNIEnv.GetString (native_pluginPath, JniHandleOwnership.DoNotTransfer);
			// Goes through the managed setter, which in turn calls setPluginPath unless a subclass
			// overrides it.
			__this.PluginPath = pluginPath;
		}
#pragma warning restore 0169
	}
}
