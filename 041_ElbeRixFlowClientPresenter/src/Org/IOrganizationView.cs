/*
 * View contract for choosing an organization. It shows an organization collection with a
 * loading-complete flag, search results with their query text, and logo changes for one
 * organization. It also moves on to environment selection, home or login.
 */
using Client.Glossary;
using ElbeRix.Flow.Client.Presenter.Values;

namespace ElbeRix.Flow.Client.Presenter.Org;

public interface IOrganizationView
{
    void Started(OrganizationCollection organizationCollection, bool isLoadingComplete);

    void TransitionToEnvironmentSelector(OrganizationId organizationId);

    void TransitionToHomeView();

    void TransitionToLoginView();

    void UpdateLoadingStatus(bool loading);

    void SearchResult(OrganizationCollection organizationCollection, string text);

    void OnLogoChanged(OrganizationId organizationId, bool isLoadingComplete);
}
