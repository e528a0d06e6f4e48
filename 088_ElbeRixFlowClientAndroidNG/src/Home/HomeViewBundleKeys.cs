/*
 * Provides four fixed string keys, each returned as the same literal on every read, naming inbox,
 * execution, workflow and started-execution-state values.
 */
namespace ElbeRix.Flow.Client.Android.NG.Home
{
    internal static class HomeViewBundleKeys
    {
        public static string InboxIdKey => "se.elberix.flow.INBOX_ID"; 
        public static string ExecutionIdKey => "se.elberix.flow.EXECUTION_ID";
        public static string WorkflowIdKey => "se.elberix.flow.WORKFLOW_ID";
        public static string StartedExecutionStateKey => "se.elberix.flow.STARTED_EXECUTION_STATE";
    }
}
