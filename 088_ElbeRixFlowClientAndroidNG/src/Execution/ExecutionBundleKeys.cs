/*
 * Holds the string keys under which execution screens store identifiers, each exposed as an
 * expression-bodied property that returns the same literal on every read.
 */
namespace ElbeRix.Flow.Client.Android.NG.Execution {
    static class ExecutionBundleKeys {
        public static string SignatureInstanceIdKey => "se.elberix.flow.SIGNATURE_INSTANCE_ID";
        public static string ListInstanceIdKey => "se.elberix.flow.LIST_INSTANCE_ID";
        public static string CameraInstanceIdKey => "se.elberix.flow.CAMERA_INSTANCE_ID";
        public static string GalleryInstanceIdKey => "se.elberix.flow.GALLERY_INSTANCE_ID";
        /// <summary>
        /// Unlike its neighbours, this key names an extension type rather than an instance id.
        /// </summary>
        public static string ExtensionTypeIdKey => "se.elberix.flow.EXTENSION_TYPE";
        public static string GridInstanceIdKey => "se.elberix.flow.GRID_INSTANCE_ID";
        public static string ErrandInstanceIdKey => "se.elberix.flow.ERRAND_INSTANCE_ID";
        public static string GridRowIdKey => "se.elberix.flow.GRID_Row_ID";
    }
}
