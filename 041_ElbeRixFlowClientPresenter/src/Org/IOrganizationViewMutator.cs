/*
 * Asynchronous operations to select an organization by id and to load environments.
 */
using System.Threading.Tasks;
using Client.Glossary;

namespace ElbeRix.Flow.Client.Presenter.Org;

public interface IOrganizationViewMutator
{
    ValueTask SelectOrganization(OrganizationId organizationId);

    ValueTask LoadEnvironments();
}
