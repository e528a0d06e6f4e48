/*
 * Fixed string keys, one for each kind of instance id plus one for a grid row id, so code that
 * stores these values in a bundle and code that reads them back use identical names.
 */
namespace ElbeRix.Flow.Client.Android.MVP.Execution
{
    internal static class ExecutionBundleKeys
    {
        public static string SignatureInstanceIdKey => "se.elberix.flow.SIGNATURE_INSTANCE_ID";

        public static string ListInstanceIdKey => "se.elberix.flow.LIST_INSTANCE_ID";

        public static string GridInstanceIdKey => "se.elberix.flow.GRID_INSTANCE_ID";

        public static string ErrandInstanceIdKey => "se.elberix.flow.ERRAND_INSTANCE_ID";

        public static string GridRowIdKey => "se.elberix.flow.GRID_Row_ID";
    }
}
