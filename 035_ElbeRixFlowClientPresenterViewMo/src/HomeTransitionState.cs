/*
 * Holds three optional identifiers for an inbox, a menu and a workflow, all absent at first. Set
 * replaces the three together, and Reset returns them all to absent.
 */
using System;
using ElbeRix.Flow.Client.Presenter.Home;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.ViewModels
{
    public class HomeTransitionState
    {
        public IMaybe<Guid> InboxId { get; private set; } = Actually.No<Guid>();
        public IMaybe<MenuId> MenuIdentity { get; private set; } = Actually.No<MenuId>();
        public IMaybe<Guid> WorkflowIdentity { get; private set; } = Actually.No<Guid>();

        /// <summary>
        /// Overwrites all three values at once, so an absent argument clears any value that was
        /// stored before.
        /// </summary>
        public void Set(IMaybe<Guid> inboxId, IMaybe<MenuId> menuIdentity, IMaybe<Guid> workflowIdentity)
        {
            InboxId = inboxId;
            MenuIdentity = menuIdentity;
            WorkflowIdentity = workflowIdentity;
        }

        public void Reset()
        {
            InboxId = Actually.No<Guid>();
            MenuIdentity = Actually.No<MenuId>();
            WorkflowIdentity = Actually.No<Guid>();
        }
    }
}
