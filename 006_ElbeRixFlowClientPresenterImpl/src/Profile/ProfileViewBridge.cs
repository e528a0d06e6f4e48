/*
 * Answers profile-screen queries from the current session state and the list of customer
 * environments. When no session exists, session-derived values fall back to empty strings, and the
 * organization falls back to an id built from an empty Guid. Sync status is passed straight
 * through from the sync helper.
 */
using Client.Core.Login;
using Client.Core.Session;
using Client.Glossary;
using ElbeRix.Flow.Client.Presenter.Impl.Shared;
using ElbeRix.Flow.Client.Presenter.Profile;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Impl.Profile
{
    public class ProfileViewBridge(IApplicationStateReader stateReader, ICustomerEnvironmentsProvider environmentsProvider, ISyncWorkItemHelper syncWorkItemHelper) : IProfileViewQuerist
    {
        public string UserInitials =>
            stateReader.ReadSessionState().Select(x => UserInitialsFormatter.From(x.TokenState.GetNameOfUser()))
                .Otherwise(string.Empty);

        public string UserName =>
            stateReader.ReadSessionState().Select(x => x.TokenState.GetNameOfUser().Otherwise(string.Empty)).Otherwise(string.Empty).Trim();

        public string Email =>
            stateReader.ReadSessionState().Select(x => x.TokenState.GetEmailOfUser().Otherwise(string.Empty)).Otherwise(string.Empty).Trim();

        public bool HasSeveralOrganizations()
        {
            // Counts distinct organizations across all environments. For example, environments in
            // organizations A, A and B give 2, so the result is true.
            return environmentsProvider.GetEnvironments().DistinctBy(x => x.Organization).Count() >= 2;
        }

        public bool HasSeveralEnvironments()
        {
            // GetCurrentOrganization is evaluated once per environment. With no session it yields
            // the empty-Guid id, so only environments carrying that id are counted.
            return environmentsProvider.GetEnvironments().Count(x => x.Organization == GetCurrentOrganization()) >= 2;
        }

        public OrganizationId GetCurrentOrganization()
        {
            return stateReader.ReadSessionState().Select(x => x.CustomerEnvironment.Organization).Otherwise(new OrganizationId(Guid.Empty));
        }

        public async Task<SyncWorkStatus> GetSyncWorkStatus()
        {
            return await syncWorkItemHelper.GetSyncWorkStatus();
        }
    }
}
