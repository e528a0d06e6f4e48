/*
 * Defines fixed string keys for an inbox id, an execution id, a workflow id and a started
 * execution state, used wherever these values are stored or read by key.
 */
namespace ElbeRix.Flow.Client.Android.MVP.Home
{
    static class HomeViewBundleKeys
    {
        public static string InboxIdKey { get; } = "se.elberix.flow.INBOX_ID";
        public static string ExecutionIdKey { get; } = "se.elberix.flow.EXECUTION_ID";
        public static string WorkflowIdKey { get; } = "se.elberix.flow.WORKFLOW_ID";
        public static string StartedExecutionStateKey { get; } = "se.elberix.flow.STARTED_EXECUTION_STATE";
    }
}
