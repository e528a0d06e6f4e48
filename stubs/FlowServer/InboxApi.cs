// Stand-in for the Flow server (part of stubs/FlowServer): the inboxes of its menus, as Portal2 lists them.
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Extensions;
using Elberix.Flow.Client.Portal2.Server.Communication.Portal;

public partial class FlowServerState
{
    /// <summary>
    /// An inbox catching the executions handed over in each workflow whose identity
    /// --HandoverInboxes:{identity} names (its value is the inbox's title).
    /// </summary>
    private IEnumerable<SharedMenuItem> HandoverInboxes(IEnumerable<SharedWorkflowHeader> headers) =>
        headers.Where(h => configuration[$"HandoverInboxes:{h.Identity}"] != null).Select(h => new SharedMenuItem
        {
            InboxOrNull = new SharedInboxConfiguration
            {
                Identifier = h.Identity, Title = new SharedMultilanguageString("en", configuration[$"HandoverInboxes:{h.Identity}"]), Sieves =
                [
                    new SharedInboxWorkflowSieve { Identifier = h.Identity, Type = SieveType.Handover, WorkflowIdentity = h.Identity, CurrentVersionHeaderOrNull = h, TitleTemplate = h.Title }
                ]
            }
        });

    /// <summary>
    /// PortalWorkflowGetAllInboxItems: the inboxes the served menus hold, by identifier and title.
    /// </summary>
    private IEnumerable<SharedPortalInboxItem> InboxItems(string language) => Menus().SelectMany(m => m.RootItems).Where(i => i.InboxOrNull != null)
        .Select(i => new SharedPortalInboxItem { Id = i.InboxOrNull.Identifier.ToString(), Title = i.InboxOrNull.Title.LanguageOrFirstOrEmptyValue(language) });
}
