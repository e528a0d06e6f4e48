/*
 * Profile view contract: it receives the user's initials, name and email, flags for several
 * organizations or environments, and transitions to their selectors.
 */
using Client.Glossary;

namespace ElbeRix.Flow.Client.Presenter.Profile;

public interface IProfileView
{
    void Initialized(string userInitials, string userName, string email);

    void Started(bool hasSeveralOrganizations, bool hasSeveralEnvironments);

    void TransitionToOrganizationSelector();

    void TransitionToEnvironmentSelector(OrganizationId organizationId);
}
