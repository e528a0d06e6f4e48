/*
 * Turns the server's version into feature switches. Three switches require a minimum version,
 * while ShouldGetSeedsFromServer and ShouldUseLegacyFormat are negated and so are true for older
 * servers. For example, a 6.5.0 server gives ShouldGetSeedsFromServer false but
 * ShouldUseLegacyFormat true.
 */
namespace ElbeRix.Flow.Client.Runtime
{
    internal static class ServerCompatibility
    {
        public static bool ShouldHandoverContinuationTrack(IFlowSession session)
        {
            return session.IsServerAtLeast(6, 2, 0);
        }

        public static bool CanAskForLatestWorkflowVersion(IFlowSession session)
        {
            return session.IsServerAtLeast(6, 2, 0);
        }

        public static bool ShouldGetSeedsFromServer(IFlowSession session)
        {
            return !session.IsServerAtLeast(6, 5, 0);
        }

        public static bool ShouldUseLegacyFormat(IFlowSession session)
        {
            return !session.IsServerAtLeast(6, 10, 0);
        }

        public static bool SupportsOfflineHelpRequests(IFlowSession session)
        {
            return session.IsServerAtLeast(6, 8, 0);
        }
    }
}
