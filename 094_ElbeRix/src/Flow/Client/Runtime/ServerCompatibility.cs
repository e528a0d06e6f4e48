namespace ElbeRix.Flow.Client.Runtime
{
    /// <summary>
    /// Feature switches keyed on the server version reported by the session.
    /// </summary>
    static class ServerCompatibility
    {
        public static bool ShouldHandoverContinuationTrack(FlowSession session)
        {
            return session.IsServerAtLeast(6, 2, 0); // Until 6.1.9.0 a continuation track was not sent when handing over.
        }

        public static bool CanAskForLatestWorkflowVersion(FlowSession session)
        {
            return session.IsServerAtLeast(6, 2, 0); // Until 6.1.9.0 an offline session could not ask the server for a later version of a workflow.
        }

        public static bool ShouldGetSeedsFromServer(FlowSession session)
        {
            // The check is negated, so seeds are fetched separately only from servers older than
            // 6.5.0.
            return !session.IsServerAtLeast(6, 5, 0); // From 6.4.9.0, seeds are synced in the bucket list protocol.
        }
    }
}
