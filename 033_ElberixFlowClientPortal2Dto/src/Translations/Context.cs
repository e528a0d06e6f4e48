/*
 * Immutable location of a translated item, with an optional navigation item, portlet container and
 * portlet, each given as a title and an id. The constructor checks that titles and ids come in
 * pairs and throws ArgumentNullException naming the missing half. With no arguments, every field
 * is null.
 */
using System;

namespace Elberix.Flow.Client.Portal2.Dto.Translations;

public class Context
{
    public string NavigationItemTitle { get; }
    public int? NavigationItemId { get; }
    public string PortletContainerTitle { get; }
    public int? PortletContainerId { get; }
    public string PortletTitle { get; }
    public int? PortletId { get; }
        
    public Context(string navigationItemTitle = null, int? navigationItemId = null, string portletContainerTitle = null, int? portletContainerId = null, string portletTitle = null, int? portletId = null)
    {
        // A null or empty title counts as absent, so new Context(navigationItemTitle: "",
        // navigationItemId: 3) throws for navigationItemTitle.
        if (!string.IsNullOrEmpty(navigationItemTitle) && !navigationItemId.HasValue)
            throw new ArgumentNullException(nameof(navigationItemId));
        if (string.IsNullOrEmpty(navigationItemTitle) && navigationItemId.HasValue)
            throw new ArgumentNullException(nameof(navigationItemTitle));
        // The container pair is checked one way only: a title without an id throws, but
        // portletContainerId: 5 with no title is accepted.
        if (!string.IsNullOrEmpty(portletContainerTitle) && !portletContainerId.HasValue)
            throw new ArgumentNullException(nameof(portletContainerId));
        if (!string.IsNullOrEmpty(portletTitle) && !portletId.HasValue)
            throw new ArgumentNullException(nameof(portletId));
        if (string.IsNullOrEmpty(portletTitle) && portletId.HasValue)
            throw new ArgumentNullException(nameof(portletTitle));

        NavigationItemTitle = navigationItemTitle;
        NavigationItemId = navigationItemId;
        PortletContainerTitle = portletContainerTitle;
        PortletContainerId = portletContainerId;
        PortletTitle = portletTitle;
        PortletId = portletId;
    }
}
