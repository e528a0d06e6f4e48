/*
 * Exposes a Java package-update manager class to C# by forwarding each property and method through
 * JNI to the Java object behind this managed peer. A call from C# looks up a cached Java method by
 * name and signature in the shared _members table, packs its arguments as JNI handles, invokes the
 * method and converts the result back to a managed value. A call from Java into a managed subclass
 * arrives through a static n_ method, which the runtime finds through the handler name in a
 * Register attribute, and is routed to the same virtual member. Instances come from the static
 * Instance property or from the runtime wrapping an existing Java object, since no public
 * constructor is declared.
 */
using System;
using System.Collections.Generic;
using Android.Runtime;
using Java.Interop;

namespace Com.Zebra.Barcode.Sdk.Sms
{
    // Metadata.xml XPath class reference: path="/api/package[@name='com.zebra.barcode.sdk.sms']/class[@name='SmsPackageUpdateManager']"
    [global::Android.Runtime.Register ("com/zebra/barcode/sdk/sms/SmsPackageUpdateManager", DoNotGenerateAcw=true)]
    public partial class SmsPackageUpdateManager : global::Java.Lang.Object {
        /// <summary>
        /// Each Register-tagged constant mirrors a static field of the Java class under the name
        /// given in the attribute. As C# const values they are copied into calling code when that
        /// code is built, so a change here does not reach callers until they are rebuilt.
        /// </summary>
        [Register ("CONFIG_FILES_DIRECTORY")]
        public const string ConfigFilesDirectory = "config_files";

        [Register ("READ_WRITE_PERMISSION")]
        public const string ReadWritePermission = "rw";

        /// <summary>
        /// TempDirectory and WorkDirectory begin with the same text as ZebraSmsDirectory, so they
        /// read as folders beneath it; the three strings are written out separately and are not
        /// derived from one another, so editing one does not change the others.
        /// </summary>
        [Register ("TEMP_DIRECTORY")]
        public const string TempDirectory = "ZebraSMS/temp";

        [Register ("WORK_DIRECTORY")]
        public const string WorkDirectory = "ZebraSMS/work";

        [Register ("ZEBRA_SMS_DIRECTORY")]
        public const string ZebraSmsDirectory = "ZebraSMS";

        /// <summary>
        /// Returns the JNI handle of the Java class, resolved through _members. The `new` keyword
        /// hides the base class member of the same name, so code in this type gets this class
        /// rather than java.lang.Object.
        /// </summary>
        internal static new IntPtr class_ref {
            get {
                 return _members.JniPeerType.PeerReference.Handle;
            }
        }

        [global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
        [global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
        public override global::Java.Interop.JniPeerMembers JniPeerMembers {
            get { return _members; }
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
        /// Used by the runtime to wrap a Java object that already exists; it does not create a new
        /// Java object. The transfer argument says whether this wrapper takes over the given JNI
        /// reference or leaves it with the caller.
        /// </summary>
        protected SmsPackageUpdateManager (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

        /// <summary>
        /// Caches the delegate built by the handler below, so the wrapper is made once and reused.
        /// The same field-and-handler pattern repeats for every overridable member in this class.
        /// </summary>
        static Delegate? cb_getExtractedToPath;
#pragma warning disable 0169
        /// <summary>
        /// Named in the Register attribute on the ExtractedToPath getter; the runtime calls it when
        /// it registers Java native methods for a managed subclass. CreateDelegate wraps
        /// n_GetExtractedToPath so that a managed exception is dealt with at the boundary instead
        /// of unwinding across JNI. The null check takes no lock, so two threads may each build a
        /// delegate, and either one behaves the same.
        /// </summary>
        static Delegate GetGetExtractedToPathHandler ()
        {
            if (cb_getExtractedToPath == null)
                cb_getExtractedToPath = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetExtractedToPath);
            return cb_getExtractedToPath;
        }

        /// <summary>
        /// Entry point when Java calls getExtractedToPath on an object whose managed type overrides
        /// ExtractedToPath. It finds the managed peer for the Java reference without taking
        /// ownership of it, reads the virtual property, and returns a new local Java string
        /// reference that the Java caller then owns.
        /// </summary>
        static IntPtr n_GetExtractedToPath (IntPtr jnienv, IntPtr native__this)
        {
            var __this = global::Java.Lang.Object.GetObject<global::Com.Zebra.Barcode.Sdk.Sms.SmsPackageUpdateManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
            return JNIEnv.NewString (__this.ExtractedToPath);
        }

        static Delegate? cb_setExtractedToPath_Ljava_lang_String_;
#pragma warning disable 0169
        static Delegate GetSetExtractedToPath_Ljava_lang_String_Handler ()
        {
            if (cb_setExtractedToPath_Ljava_lang_String_ == null)
                cb_setExtractedToPath_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SetExtractedToPath_Ljava_lang_String_);
            return cb_setExtractedToPath_Ljava_lang_String_;
        }

        static void n_SetExtractedToPath_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_extractedToPath)
        {
            var __this = global::Java.Lang.Object.GetObject<global::Com.Zebra.Barcode.Sdk.Sms.SmsPackageUpdateManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
            string? extractedToPath = JNIEnv.GetString (native_extractedToPath, JniHandleOwnership.DoNotTransfer);
            // The ! only quiets the nullability check; a null Java string arrives here as null and
            // reaches the setter unchanged.
            __this.ExtractedToPath = extractedToPath!;
        }

        public virtual unsafe string? ExtractedToPath {
            // Metadata.xml XPath method reference: path="/api/package[@name='com.zebra.barcode.sdk.sms']/class[@name='SmsPackageUpdateManager']/method[@name='getExtractedToPath' and count(parameter)=0]"
            [Register ("getExtractedToPath", "()Ljava/lang/String;", "GetGetExtractedToPathHandler")]
            get {
                // The key is the Java method name, a dot, and its JNI signature. _members resolves
                // the method ID on first use and caches it, so a mismatch with the Java class
                // surfaces as a failure only when this line first runs.
                const string __id = "getExtractedToPath.()Ljava/lang/String;";
try {
                    // When this object is a managed subclass, the invoke call reaches the Java
                    // implementation non-virtually, so an override that calls base does not loop
                    // back through n_GetExtractedToPath; for a plain peer it dispatches virtually
                    // in Java.
                    var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
                    // TransferLocalRef hands the returned local reference to GetString, which
                    // copies the characters into a managed string and releases the reference; a
                    // Java null gives a null string.
                    return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
                } finally {
                }
            }
            // Metadata.xml XPath method reference: path="/api/package[@name='com.zebra.barcode.sdk.sms']/class[@name='SmsPackageUpdateManager']/method[@name='setExtractedToPath' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
            [Register ("setExtractedToPath", "(Ljava/lang/String;)V", "GetSetExtractedToPath_Ljava_lang_String_Handler")]
            set {
                const string __id = "setExtractedToPath.(Ljava/lang/String;)V";
                // The Java string is created as a local reference before the try, and the finally
                // block deletes it even if the Java setter throws. Repeated sets in a long loop
                // therefore do not fill the local reference table. A null value is passed as a
                // Java null.
                var native_extractedToPath = JNIEnv.NewString (value);
                try {
                    // stackalloc puts the one-element argument array on the stack for this call
                    // only, which is why the member is marked unsafe; the pointer must not be kept
                    // after the method returns.
                    JniArgumentValue* __args = stackalloc JniArgumentValue [1];
                    __args [0] = new JniArgumentValue (native_extractedToPath);
                    _members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
                } finally {
                    JNIEnv.DeleteLocalRef (native_extractedToPath);
                }
            }
        }
        /// <summary>
        /// Calls the static Java getInstance on every read rather than caching the result here.
        /// GetObject returns the managed peer already registered for that Java object if there is
        /// one; otherwise it wraps the object through the protected constructor and takes over the
        /// returned local reference.
        /// </summary>
        public static unsafe global::Com.Zebra.Barcode.Sdk.Sms.SmsPackageUpdateManager Instance {
            // Metadata.xml XPath method reference: path="/api/package[@name='com.zebra.barcode.sdk.sms']/class[@name='SmsPackageUpdateManager']/method[@name='getInstance' and count(parameter)=0]"
            [Register ("getInstance", "()Lcom/zebra/barcode/sdk/sms/SmsPackageUpdateManager;", "")]
            get {
                const string __id = "getInstance.()Lcom/zebra/barcode/sdk/sms/SmsPackageUpdateManager;";
try {
                    var __rm = _members.StaticMethods.InvokeObjectMethod (__id, null);
                    return global::Java.Lang.Object.GetObject<global::Com.Zebra.Barcode.Sdk.Sms.SmsPackageUpdateManager> (__rm.Handle, JniHandleOwnership.TransferLocalRef)!;
                } finally {
                }
            }
        }

        static Delegate? cb_isNewSmsPackageAvailable;
#pragma warning disable 0169
        static Delegate GetIsNewSmsPackageAvailableHandler ()
        {
            if (cb_isNewSmsPackageAvailable == null)
                cb_isNewSmsPackageAvailable = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_Z) n_IsNewSmsPackageAvailable);
            return cb_isNewSmsPackageAvailable;
        }

        /// <summary>
        /// A bool result crosses JNI as a primitive, so unlike the string- and object-returning
        /// handlers no handle has to be created for the Java caller.
        /// </summary>
        static bool n_IsNewSmsPackageAvailable (IntPtr jnienv, IntPtr native__this)
        {
            var __this = global::Java.Lang.Object.GetObject<global::Com.Zebra.Barcode.Sdk.Sms.SmsPackageUpdateManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
            return __this.IsNewSmsPackageAvailable;
        }

        /// <summary>
        /// Only a getter is bound, so there is no setter or setter handler for this property.
        /// </summary>
        public virtual unsafe bool IsNewSmsPackageAvailable {
            // Metadata.xml XPath method reference: path="/api/package[@name='com.zebra.barcode.sdk.sms']/class[@name='SmsPackageUpdateManager']/method[@name='isNewSmsPackageAvailable' and count(parameter)=0]"
            [Register ("isNewSmsPackageAvailable", "()Z", "GetIsNewSmsPackageAvailableHandler")]
            get {
                const string __id = "isNewSmsPackageAvailable.()Z";
try {
                    // Reads a Java boolean. A Java exception left pending by the method is raised
                    // as a managed exception by the invoke call rather than returned as a value.
                    var __rm = _members.InstanceMethods.InvokeVirtualBooleanMethod (__id, this, null);
                    return __rm;
                } finally {
                }
            }
        }

        static Delegate? cb_closeSafely_Ljava_io_Closeable_;
#pragma warning disable 0169
        static Delegate GetCloseSafely_Ljava_io_Closeable_Handler ()
        {
            if (cb_closeSafely_Ljava_io_Closeable_ == null)
                cb_closeSafely_Ljava_io_Closeable_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_Z) n_CloseSafely_Ljava_io_Closeable_);
            return cb_closeSafely_Ljava_io_Closeable_;
        }

        static bool n_CloseSafely_Ljava_io_Closeable_ (IntPtr jnienv, IntPtr native__this, IntPtr native_closeable)
        {
            var __this = global::Java.Lang.Object.GetObject<global::Com.Zebra.Barcode.Sdk.Sms.SmsPackageUpdateManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
            // The Java argument arrives typed as the Closeable interface; GetObject gives the
            // override a managed view of it, again without taking over the caller's reference.
            var closeable = global::Java.Lang.Object.GetObject<global::Java.IO.ICloseable> (native_closeable, JniHandleOwnership.DoNotTransfer)!;
            bool __result = __this.CloseSafely (closeable);
            return __result;
        }

        // Metadata.xml XPath method reference: path="/api/package[@name='com.zebra.barcode.sdk.sms']/class[@name='SmsPackageUpdateManager']/method[@name='closeSafely' and count(parameter)=1 and parameter[1][@type='java.io.Closeable']]"
        [Register ("closeSafely", "(Ljava/io/Closeable;)Z", "GetCloseSafely_Ljava_io_Closeable_Handler")]
        public virtual unsafe bool CloseSafely (global::Java.IO.ICloseable? closeable)
        {
            const string __id = "closeSafely.(Ljava/io/Closeable;)Z";
            try {
                JniArgumentValue* __args = stackalloc JniArgumentValue [1];
                // A null closeable is sent as a zero handle, which Java sees as null; what happens
                // then depends on the Java method. For a non-null argument, the cast reads the JNI
                // handle of the Java object behind the interface.
                __args [0] = new JniArgumentValue (closeable is null ? IntPtr.Zero : ((global::Java.Lang.Object) closeable).Handle);
                var __rm = _members.InstanceMethods.InvokeVirtualBooleanMethod (__id, this, __args);
                return __rm;
            } finally {
                // Keeps the managed wrapper reachable until the Java call has returned. Without it
                // the collector could finalize the wrapper and release its handle while Java is
                // still using the object.
                GC.KeepAlive (closeable);
            }
        }

        // Metadata.xml XPath method reference: path="/api/package[@name='com.zebra.barcode.sdk.sms']/class[@name='SmsPackageUpdateManager']/method[@name='deleteDirectory' and count(parameter)=1 and parameter[1][@type='java.io.File']]"
        [Register ("deleteDirectory", "(Ljava/io/File;)V", "")]
        public static unsafe void DeleteDirectory (global::Java.IO.File? file)
        {
            // A static Java method: it is called through StaticMethods with no instance, and its
            // Register attribute names no handler, so a C# subclass cannot intercept it from the
            // Java side.
            const string __id = "deleteDirectory.(Ljava/io/File;)V";
            try {
                JniArgumentValue* __args = stackalloc JniArgumentValue [1];
                __args [0] = new JniArgumentValue (file is null ? IntPtr.Zero : ((global::Java.Lang.Object) file).Handle);
                _members.StaticMethods.InvokeVoidMethod (__id, __args);
            } finally {
                GC.KeepAlive (file);
            }
        }

        static Delegate? cb_deleteFile_Landroid_content_Context_Landroid_net_Uri_;
#pragma warning disable 0169
        static Delegate GetDeleteFile_Landroid_content_Context_Landroid_net_Uri_Handler ()
        {
            if (cb_deleteFile_Landroid_content_Context_Landroid_net_Uri_ == null)
                cb_deleteFile_Landroid_content_Context_Landroid_net_Uri_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLL_V) n_DeleteFile_Landroid_content_Context_Landroid_net_Uri_);
            return cb_deleteFile_Landroid_content_Context_Landroid_net_Uri_;
        }

        static void n_DeleteFile_Landroid_content_Context_Landroid_net_Uri_ (IntPtr jnienv, IntPtr native__this, IntPtr native_context, IntPtr native_targetUri)
        {
            var __this = global::Java.Lang.Object.GetObject<global::Com.Zebra.Barcode.Sdk.Sms.SmsPackageUpdateManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
            var context = global::Java.Lang.Object.GetObject<global::Android.Content.Context> (native_context, JniHandleOwnership.DoNotTransfer)!;
            var targetUri = global::Java.Lang.Object.GetObject<global::Android.Net.Uri> (native_targetUri, JniHandleOwnership.DoNotTransfer)!;
            // Forwards both arguments to the virtual DeleteFile. A null Java reference comes back
            // from GetObject as null despite the ! on the lookups.
            __this.DeleteFile (context, targetUri);
        }

        // Metadata.xml XPath method reference: path="/api/package[@name='com.zebra.barcode.sdk.sms']/class[@name='SmsPackageUpdateManager']/method[@name='deleteFile' and count(parameter)=2 and parameter[1][@type='android.content.Context'] and parameter[2][@type='android.net.Uri']]"
        [Register ("deleteFile", "(Landroid/content/Context;Landroid/net/Uri;)V", "GetDeleteFile_Landroid_content_Context_Landroid_net_Uri_Handler")]
        public virtual unsafe void DeleteFile (global::Android.Content.Context? context, global::Android.Net.Uri? targetUri)
        {
            const string __id = "deleteFile.(Landroid/content/Context;Landroid/net/Uri;)V";
            try {
                // The two slots are filled in the order of the Java signature, Context first and
                // Uri second; swapping them would pass each handle as the wrong parameter type.
                JniArgumentValue* __args = stackalloc JniArgumentValue [2];
                __args [0] = new JniArgumentValue (context is null ? IntPtr.Zero : ((global::Java.Lang.Object) context).Handle);
                __args [1] = new JniArgumentValue (targetUri is null ? IntPtr.Zero : ((global::Java.Lang.Object) targetUri).Handle);
                _members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
            } finally {
                // Both wrappers stay alive past the call for the same reason as in CloseSafely.
                GC.KeepAlive (context);
                GC.KeepAlive (targetUri);
            }
        }

        static Delegate? cb_executeSmsPackage_Landroid_content_Context_Lcom_zebra_scannercontrol_CommandPacket_;
#pragma warning disable 0169
        static Delegate GetExecuteSmsPackage_Landroid_content_Context_Lcom_zebra_scannercontrol_CommandPacket_Handler ()
        {
            if (cb_executeSmsPackage_Landroid_content_Context_Lcom_zebra_scannercontrol_CommandPacket_ == null)
                cb_executeSmsPackage_Landroid_content_Context_Lcom_zebra_scannercontrol_CommandPacket_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLL_L) n_ExecuteSmsPackage_Landroid_content_Context_Lcom_zebra_scannercontrol_CommandPacket_);
            return cb_executeSmsPackage_Landroid_content_Context_Lcom_zebra_scannercontrol_CommandPacket_;
        }

        static IntPtr n_ExecuteSmsPackage_Landroid_content_Context_Lcom_zebra_scannercontrol_CommandPacket_ (IntPtr jnienv, IntPtr native__this, IntPtr native_context, IntPtr native_commandPacket)
        {
            var __this = global::Java.Lang.Object.GetObject<global::Com.Zebra.Barcode.Sdk.Sms.SmsPackageUpdateManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
            var context = global::Java.Lang.Object.GetObject<global::Android.Content.Context> (native_context, JniHandleOwnership.DoNotTransfer)!;
            var commandPacket = global::Java.Lang.Object.GetObject<global::Com.Zebra.Scannercontrol.CommandPacket> (native_commandPacket, JniHandleOwnership.DoNotTransfer)!;
            // The override returns a managed wrapper of a Java result object; ToLocalJniHandle
            // makes a new local reference to it for the Java caller, or a zero handle for null.
            global::Com.Zebra.Scannercontrol.DCSSDKDefs.DCSSDK_RESULT __result = __this.ExecuteSmsPackage (context, commandPacket);
            return JNIEnv.ToLocalJniHandle (__result);
        }

        // Metadata.xml XPath method reference: path="/api/package[@name='com.zebra.barcode.sdk.sms']/class[@name='SmsPackageUpdateManager']/method[@name='executeSmsPackage' and count(parameter)=2 and parameter[1][@type='android.content.Context'] and parameter[2][@type='com.zebra.scannercontrol.CommandPacket']]"
        [Register ("executeSmsPackage", "(Landroid/content/Context;Lcom/zebra/scannercontrol/CommandPacket;)Lcom/zebra/scannercontrol/DCSSDKDefs$DCSSDK_RESULT;", "GetExecuteSmsPackage_Landroid_content_Context_Lcom_zebra_scannercontrol_CommandPacket_Handler")]
        public virtual unsafe global::Com.Zebra.Scannercontrol.DCSSDKDefs.DCSSDK_RESULT ExecuteSmsPackage (global::Android.Content.Context? context, global::Com.Zebra.Scannercontrol.CommandPacket? commandPacket)
        {
            const string __id = "executeSmsPackage.(Landroid/content/Context;Lcom/zebra/scannercontrol/CommandPacket;)Lcom/zebra/scannercontrol/DCSSDKDefs$DCSSDK_RESULT;";
            try {
                JniArgumentValue* __args = stackalloc JniArgumentValue [2];
                __args [0] = new JniArgumentValue (context is null ? IntPtr.Zero : ((global::Java.Lang.Object) context).Handle);
                __args [1] = new JniArgumentValue (commandPacket is null ? IntPtr.Zero : ((global::Java.Lang.Object) commandPacket).Handle);
                var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
                // Because the result is fetched as an object and wrapped with GetObject,
                // DCSSDK_RESULT here is a Java object type rather than a C# enum. GetObject reuses
                // a registered wrapper for the same Java object when one exists and takes over the
                // returned local reference.
                return global::Java.Lang.Object.GetObject<global::Com.Zebra.Scannercontrol.DCSSDKDefs.DCSSDK_RESULT> (__rm.Handle, JniHandleOwnership.TransferLocalRef)!;
            } finally {
                GC.KeepAlive (context);
                GC.KeepAlive (commandPacket);
            }
        }

        static Delegate? cb_extractSmsPackage_Landroid_content_Context_Landroid_net_Uri_;
#pragma warning disable 0169
        static Delegate GetExtractSmsPackage_Landroid_content_Context_Landroid_net_Uri_Handler ()
        {
            if (cb_extractSmsPackage_Landroid_content_Context_Landroid_net_Uri_ == null)
                cb_extractSmsPackage_Landroid_content_Context_Landroid_net_Uri_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLL_Z) n_ExtractSmsPackage_Landroid_content_Context_Landroid_net_Uri_);
            return cb_extractSmsPackage_Landroid_content_Context_Landroid_net_Uri_;
        }

        static bool n_ExtractSmsPackage_Landroid_content_Context_Landroid_net_Uri_ (IntPtr jnienv, IntPtr native__this, IntPtr native_context, IntPtr native_smsPackageUri)
        {
            var __this = global::Java.Lang.Object.GetObject<global::Com.Zebra.Barcode.Sdk.Sms.SmsPackageUpdateManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
            var context = global::Java.Lang.Object.GetObject<global::Android.Content.Context> (native_context, JniHandleOwnership.DoNotTransfer)!;
            var smsPackageUri = global::Java.Lang.Object.GetObject<global::Android.Net.Uri> (native_smsPackageUri, JniHandleOwnership.DoNotTransfer)!;
            bool __result = __this.ExtractSmsPackage (context, smsPackageUri);
            return __result;
        }

        // Metadata.xml XPath method reference: path="/api/package[@name='com.zebra.barcode.sdk.sms']/class[@name='SmsPackageUpdateManager']/method[@name='extractSmsPackage' and count(parameter)=2 and parameter[1][@type='android.content.Context'] and parameter[2][@type='android.net.Uri']]"
        [Register ("extractSmsPackage", "(Landroid/content/Context;Landroid/net/Uri;)Z", "GetExtractSmsPackage_Landroid_content_Context_Landroid_net_Uri_Handler")]
        public virtual unsafe bool ExtractSmsPackage (global::Android.Content.Context? context, global::Android.Net.Uri? smsPackageUri)
        {
            const string __id = "extractSmsPackage.(Landroid/content/Context;Landroid/net/Uri;)Z";
            try {
                JniArgumentValue* __args = stackalloc JniArgumentValue [2];
                __args [0] = new JniArgumentValue (context is null ? IntPtr.Zero : ((global::Java.Lang.Object) context).Handle);
                __args [1] = new JniArgumentValue (smsPackageUri is null ? IntPtr.Zero : ((global::Java.Lang.Object) smsPackageUri).Handle);
                // Returns whatever boolean the Java method reports; this wrapper adds no checks of
                // its own.
                var __rm = _members.InstanceMethods.InvokeVirtualBooleanMethod (__id, this, __args);
                return __rm;
            } finally {
                GC.KeepAlive (context);
                GC.KeepAlive (smsPackageUri);
            }
        }

        static Delegate? cb_getDeviceGroupListFromLdf_Landroid_content_Context_;
#pragma warning disable 0169
        static Delegate GetGetDeviceGroupListFromLdf_Landroid_content_Context_Handler ()
        {
            if (cb_getDeviceGroupListFromLdf_Landroid_content_Context_ == null)
                cb_getDeviceGroupListFromLdf_Landroid_content_Context_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_L) n_GetDeviceGroupListFromLdf_Landroid_content_Context_);
            return cb_getDeviceGroupListFromLdf_Landroid_content_Context_;
        }

        static IntPtr n_GetDeviceGroupListFromLdf_Landroid_content_Context_ (IntPtr jnienv, IntPtr native__this, IntPtr native_context)
        {
            var __this = global::Java.Lang.Object.GetObject<global::Com.Zebra.Barcode.Sdk.Sms.SmsPackageUpdateManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
            var context = global::Java.Lang.Object.GetObject<global::Android.Content.Context> (native_context, JniHandleOwnership.DoNotTransfer)!;
            global::System.Collections.Generic.IList<string>? __result = __this.GetDeviceGroupListFromLdf (context);
            // The override's list is converted into a Java list handle for the Java caller; a null
            // list becomes a zero handle.
            return JavaList<string>.ToLocalJniHandle (__result);
        }

        // Metadata.xml XPath method reference: path="/api/package[@name='com.zebra.barcode.sdk.sms']/class[@name='SmsPackageUpdateManager']/method[@name='getDeviceGroupListFromLdf' and count(parameter)=1 and parameter[1][@type='android.content.Context']]"
        [Register ("getDeviceGroupListFromLdf", "(Landroid/content/Context;)Ljava/util/ArrayList;", "GetGetDeviceGroupListFromLdf_Landroid_content_Context_Handler")]
        public virtual unsafe global::System.Collections.Generic.IList<string>? GetDeviceGroupListFromLdf (global::Android.Content.Context? context)
        {
            // The Java signature declares an ArrayList return while C# exposes IList<string>, so
            // any list an override returns must be converted back into a Java list when the call
            // came from Java.
            const string __id = "getDeviceGroupListFromLdf.(Landroid/content/Context;)Ljava/util/ArrayList;";
            try {
                JniArgumentValue* __args = stackalloc JniArgumentValue [1];
                __args [0] = new JniArgumentValue (context is null ? IntPtr.Zero : ((global::Java.Lang.Object) context).Handle);
                var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
                // FromJniHandle wraps the returned Java list and takes over its reference. The
                // resulting IList<string> is backed by the Java object, so each read or change
                // crosses JNI instead of working on a managed copy.
                return global::Android.Runtime.JavaList<string>.FromJniHandle (__rm.Handle, JniHandleOwnership.TransferLocalRef)!;
            } finally {
                GC.KeepAlive (context);
            }
        }

        static Delegate? cb_isAlreadyExtracted_Ljava_lang_String_;
#pragma warning disable 0169
        static Delegate GetIsAlreadyExtracted_Ljava_lang_String_Handler ()
        {
            if (cb_isAlreadyExtracted_Ljava_lang_String_ == null)
                cb_isAlreadyExtracted_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_Z) n_IsAlreadyExtracted_Ljava_lang_String_);
            return cb_isAlreadyExtracted_Ljava_lang_String_;
        }

        static bool n_IsAlreadyExtracted_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_extractPath)
        {
            var __this = global::Java.Lang.Object.GetObject<global::Com.Zebra.Barcode.Sdk.Sms.SmsPackageUpdateManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
            // Copies the Java string argument into a managed string without freeing the caller's
            // reference; a null path reaches the override as null.
            string? extractPath = JNIEnv.GetString (native_extractPath, JniHandleOwnership.DoNotTransfer);
            bool __result = __this.IsAlreadyExtracted (extractPath!);
            return __result;
        }

        // Metadata.xml XPath method reference: path="/api/package[@name='com.zebra.barcode.sdk.sms']/class[@name='SmsPackageUpdateManager']/method[@name='isAlreadyExtracted' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
        [Register ("isAlreadyExtracted", "(Ljava/lang/String;)Z", "GetIsAlreadyExtracted_Ljava_lang_String_Handler")]
        public virtual unsafe bool IsAlreadyExtracted (string? extractPath)
        {
            const string __id = "isAlreadyExtracted.(Ljava/lang/String;)Z";
            // The path becomes a Java string local reference before the try, so the finally block
            // only ever releases a reference that was actually created.
            var native_extractPath = JNIEnv.NewString (extractPath);
            try {
                JniArgumentValue* __args = stackalloc JniArgumentValue [1];
                __args [0] = new JniArgumentValue (native_extractPath);
                var __rm = _members.InstanceMethods.InvokeVirtualBooleanMethod (__id, this, __args);
                return __rm;
            } finally {
                JNIEnv.DeleteLocalRef (native_extractPath);
            }
        }

        static Delegate? cb_launchNewFirmware_Lcom_zebra_scannercontrol_FirmwareUpdateEvent_;
#pragma warning disable 0169
        static Delegate GetLaunchNewFirmware_Lcom_zebra_scannercontrol_FirmwareUpdateEvent_Handler ()
        {
            if (cb_launchNewFirmware_Lcom_zebra_scannercontrol_FirmwareUpdateEvent_ == null)
                cb_launchNewFirmware_Lcom_zebra_scannercontrol_FirmwareUpdateEvent_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_LaunchNewFirmware_Lcom_zebra_scannercontrol_FirmwareUpdateEvent_);
            return cb_launchNewFirmware_Lcom_zebra_scannercontrol_FirmwareUpdateEvent_;
        }

        static void n_LaunchNewFirmware_Lcom_zebra_scannercontrol_FirmwareUpdateEvent_ (IntPtr jnienv, IntPtr native__this, IntPtr native_firmwareUpdateEvent)
        {
            var __this = global::Java.Lang.Object.GetObject<global::Com.Zebra.Barcode.Sdk.Sms.SmsPackageUpdateManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
            var firmwareUpdateEvent = global::Java.Lang.Object.GetObject<global::Com.Zebra.Scannercontrol.FirmwareUpdateEvent> (native_firmwareUpdateEvent, JniHandleOwnership.DoNotTransfer)!;
            // Passes the event wrapper to the virtual LaunchNewFirmware, which returns nothing, so
            // this handler has no result to hand back to Java.
            __this.LaunchNewFirmware (firmwareUpdateEvent);
        }

        // Metadata.xml XPath method reference: path="/api/package[@name='com.zebra.barcode.sdk.sms']/class[@name='SmsPackageUpdateManager']/method[@name='launchNewFirmware' and count(parameter)=1 and parameter[1][@type='com.zebra.scannercontrol.FirmwareUpdateEvent']]"
        [Register ("launchNewFirmware", "(Lcom/zebra/scannercontrol/FirmwareUpdateEvent;)V", "GetLaunchNewFirmware_Lcom_zebra_scannercontrol_FirmwareUpdateEvent_Handler")]
        public virtual unsafe void LaunchNewFirmware (global::Com.Zebra.Scannercontrol.FirmwareUpdateEvent? firmwareUpdateEvent)
        {
            const string __id = "launchNewFirmware.(Lcom/zebra/scannercontrol/FirmwareUpdateEvent;)V";
            try {
                JniArgumentValue* __args = stackalloc JniArgumentValue [1];
                // The event is passed as a single handle, or zero for null; LaunchNewFirmware
                // discards any outcome, while StartNewFirmware below takes the same event type and
                // returns a result object.
                __args [0] = new JniArgumentValue (firmwareUpdateEvent is null ? IntPtr.Zero : ((global::Java.Lang.Object) firmwareUpdateEvent).Handle);
                _members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
            } finally {
                GC.KeepAlive (firmwareUpdateEvent);
            }
        }

        static Delegate? cb_onScannerConnected;
#pragma warning disable 0169
        static Delegate GetOnScannerConnectedHandler ()
        {
            if (cb_onScannerConnected == null)
                cb_onScannerConnected = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_OnScannerConnected);
            return cb_onScannerConnected;
        }

        static void n_OnScannerConnected (IntPtr jnienv, IntPtr native__this)
        {
            var __this = global::Java.Lang.Object.GetObject<global::Com.Zebra.Barcode.Sdk.Sms.SmsPackageUpdateManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
            // The Java side passes no arguments, so the handler only has to find the managed peer
            // before invoking the override.
            __this.OnScannerConnected ();
        }

        // Metadata.xml XPath method reference: path="/api/package[@name='com.zebra.barcode.sdk.sms']/class[@name='SmsPackageUpdateManager']/method[@name='onScannerConnected' and count(parameter)=0]"
        [Register ("onScannerConnected", "()V", "GetOnScannerConnectedHandler")]
        public virtual unsafe void OnScannerConnected ()
        {
            const string __id = "onScannerConnected.()V";
try {
                // A null argument pointer is how a Java method with no parameters is invoked.
                _members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, null);
            } finally {
            }
        }

        static Delegate? cb_startNewFirmware_Lcom_zebra_scannercontrol_FirmwareUpdateEvent_;
#pragma warning disable 0169
        static Delegate GetStartNewFirmware_Lcom_zebra_scannercontrol_FirmwareUpdateEvent_Handler ()
        {
            if (cb_startNewFirmware_Lcom_zebra_scannercontrol_FirmwareUpdateEvent_ == null)
                cb_startNewFirmware_Lcom_zebra_scannercontrol_FirmwareUpdateEvent_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_L) n_StartNewFirmware_Lcom_zebra_scannercontrol_FirmwareUpdateEvent_);
            return cb_startNewFirmware_Lcom_zebra_scannercontrol_FirmwareUpdateEvent_;
        }

        static IntPtr n_StartNewFirmware_Lcom_zebra_scannercontrol_FirmwareUpdateEvent_ (IntPtr jnienv, IntPtr native__this, IntPtr native_firmwareUpdateEvent)
        {
            var __this = global::Java.Lang.Object.GetObject<global::Com.Zebra.Barcode.Sdk.Sms.SmsPackageUpdateManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
            var firmwareUpdateEvent = global::Java.Lang.Object.GetObject<global::Com.Zebra.Scannercontrol.FirmwareUpdateEvent> (native_firmwareUpdateEvent, JniHandleOwnership.DoNotTransfer)!;
            // Same shape as the ExecuteSmsPackage handler: the override's result wrapper is turned
            // into a new local reference for the Java caller.
            global::Com.Zebra.Scannercontrol.DCSSDKDefs.DCSSDK_RESULT __result = __this.StartNewFirmware (firmwareUpdateEvent);
            return JNIEnv.ToLocalJniHandle (__result);
        }

        // Metadata.xml XPath method reference: path="/api/package[@name='com.zebra.barcode.sdk.sms']/class[@name='SmsPackageUpdateManager']/method[@name='startNewFirmware' and count(parameter)=1 and parameter[1][@type='com.zebra.scannercontrol.FirmwareUpdateEvent']]"
        [Register ("startNewFirmware", "(Lcom/zebra/scannercontrol/FirmwareUpdateEvent;)Lcom/zebra/scannercontrol/DCSSDKDefs$DCSSDK_RESULT;", "GetStartNewFirmware_Lcom_zebra_scannercontrol_FirmwareUpdateEvent_Handler")]
        public virtual unsafe global::Com.Zebra.Scannercontrol.DCSSDKDefs.DCSSDK_RESULT StartNewFirmware (global::Com.Zebra.Scannercontrol.FirmwareUpdateEvent? firmwareUpdateEvent)
        {
            const string __id = "startNewFirmware.(Lcom/zebra/scannercontrol/FirmwareUpdateEvent;)Lcom/zebra/scannercontrol/DCSSDKDefs$DCSSDK_RESULT;";
            try {
                JniArgumentValue* __args = stackalloc JniArgumentValue [1];
                __args [0] = new JniArgumentValue (firmwareUpdateEvent is null ? IntPtr.Zero : ((global::Java.Lang.Object) firmwareUpdateEvent).Handle);
                var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
                // Wraps the returned Java result object and takes over its local reference, as in
                // ExecuteSmsPackage.
                return global::Java.Lang.Object.GetObject<global::Com.Zebra.Scannercontrol.DCSSDKDefs.DCSSDK_RESULT> (__rm.Handle, JniHandleOwnership.TransferLocalRef)!;
            } finally {
                GC.KeepAlive (firmwareUpdateEvent);
            }
        }

        static Delegate? cb_updateFirmwareSMS_Landroid_content_Context_Lcom_zebra_scannercontrol_CommandPacket_;
#pragma warning disable 0169
        static Delegate GetUpdateFirmwareSMS_Landroid_content_Context_Lcom_zebra_scannercontrol_CommandPacket_Handler ()
        {
            if (cb_updateFirmwareSMS_Landroid_content_Context_Lcom_zebra_scannercontrol_CommandPacket_ == null)
                cb_updateFirmwareSMS_Landroid_content_Context_Lcom_zebra_scannercontrol_CommandPacket_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLL_L) n_UpdateFirmwareSMS_Landroid_content_Context_Lcom_zebra_scannercontrol_CommandPacket_);
            return cb_updateFirmwareSMS_Landroid_content_Context_Lcom_zebra_scannercontrol_CommandPacket_;
        }

        static IntPtr n_UpdateFirmwareSMS_Landroid_content_Context_Lcom_zebra_scannercontrol_CommandPacket_ (IntPtr jnienv, IntPtr native__this, IntPtr native_context, IntPtr native_commandPacket)
        {
            var __this = global::Java.Lang.Object.GetObject<global::Com.Zebra.Barcode.Sdk.Sms.SmsPackageUpdateManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
            var context = global::Java.Lang.Object.GetObject<global::Android.Content.Context> (native_context, JniHandleOwnership.DoNotTransfer)!;
            var commandPacket = global::Java.Lang.Object.GetObject<global::Com.Zebra.Scannercontrol.CommandPacket> (native_commandPacket, JniHandleOwnership.DoNotTransfer)!;
            global::Com.Zebra.Scannercontrol.DCSSDKDefs.DCSSDK_RESULT __result = __this.UpdateFirmwareSMS (context, commandPacket);
            return JNIEnv.ToLocalJniHandle (__result);
        }

        // Metadata.xml XPath method reference: path="/api/package[@name='com.zebra.barcode.sdk.sms']/class[@name='SmsPackageUpdateManager']/method[@name='updateFirmwareSMS' and count(parameter)=2 and parameter[1][@type='android.content.Context'] and parameter[2][@type='com.zebra.scannercontrol.CommandPacket']]"
        [Register ("updateFirmwareSMS", "(Landroid/content/Context;Lcom/zebra/scannercontrol/CommandPacket;)Lcom/zebra/scannercontrol/DCSSDKDefs$DCSSDK_RESULT;", "GetUpdateFirmwareSMS_Landroid_content_Context_Lcom_zebra_scannercontrol_CommandPacket_Handler")]
        public virtual unsafe global::Com.Zebra.Scannercontrol.DCSSDKDefs.DCSSDK_RESULT UpdateFirmwareSMS (global::Android.Content.Context? context, global::Com.Zebra.Scannercontrol.CommandPacket? commandPacket)
        {
            // Takes the same parameters and returns the same result type as executeSmsPackage, but
            // binds to a different Java method with its own cached method ID, so the two are not
            // interchangeable.
            const string __id = "updateFirmwareSMS.(Landroid/content/Context;Lcom/zebra/scannercontrol/CommandPacket;)Lcom/zebra/scannercontrol/DCSSDKDefs$DCSSDK_RESULT;";
            try {
                JniArgumentValue* __args = stackalloc JniArgumentValue [2];
                __args [0] = new JniArgumentValue (context is null ? IntPtr.Zero : ((global::Java.Lang.Object) context).Handle);
                __args [1] = new JniArgumentValue (commandPacket is null ? IntPtr.Zero : ((global::Java.Lang.Object) commandPacket).Handle);
                var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
                return global::Java.Lang.Object.GetObject<global::Com.Zebra.Scannercontrol.DCSSDKDefs.DCSSDK_RESULT> (__rm.Handle, JniHandleOwnership.TransferLocalRef)!;
            } finally {
                GC.KeepAlive (context);
                GC.KeepAlive (commandPacket);
            }
        }

        /// <summary>
        /// Holds the JNI class name and this managed type; every property and method above resolves
        /// and caches its Java method through this single static instance. The name must match the
        /// one in the Register attribute on the class. It is the only static field with an
        /// initializer, so placing it at the end of the class does not change when it is set.
        /// </summary>
        static readonly JniPeerMembers _members = new XAPeerMembers ("com/zebra/barcode/sdk/sms/SmsPackageUpdateManager", typeof (SmsPackageUpdateManager));
    }
}
