/*
 * Combines synchronous reads over menu configurations and their items with awaitable calls that
 * load, save, remove, reload and reorder them. The synchronous members return without awaiting, so
 * they can be read directly, while every change goes through a Task-returning call.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.MenuConfiguration;
using ElbeRix.Flow.Communication.Interfaces;

namespace ElbeRix.Flow.Client.Admin
{
  public interface IMenuConfigurationSession
  {
    IEnumerable<SharedFlowMenuConfiguration> MenuConfigurations { get; }

    /// <summary>
    /// The OrNull suffix marks a lookup whose result callers should null-check before use.
    /// </summary>
    SharedFlowMenuConfiguration GetMenuConfigurationOrNull(Guid identifier);

    IEnumerable<SharedDesignerMenuItem> GetAllItems(Guid menuIdentifier);

    /// <summary>
    /// The two overloads resolve the category identifier for either a workflow item or an inbox
    /// item, within the menu configuration that is passed in.
    /// </summary>
    Guid GetCategoryIdentifier(SharedFlowMenuConfiguration menuConfig,
      SharedFlowMenuWorkflowItem sharedFlowMenuWorkflowItem);

    Guid GetCategoryIdentifier(SharedFlowMenuConfiguration menuConfig, SharedInboxConfiguration inboxItem);

    Task<SharedFlowMenuConfiguration> GetMenuConfiguration(Guid menuConfigurationIdentifier);

    Task<bool> SaveConfiguration(SharedFlowMenuConfiguration menuConfiguration);

    Task<bool?> RemoveMenuConfiguration(Guid menuConfigurationIdentifier);

    Task<bool> ReloadMenuConfigurations(bool silentFailure);

    /// <summary>
    /// The offset is a signed int, so a single call can move a category or start item in either
    /// direction.
    /// </summary>
    Task<bool> OffsetCategory(Guid menuIdentifier, Guid categoryIdentifier, int offset);

    Task<bool> OffsetStartItem(Guid menuIdentifier, Guid menuWorkflowItemIdentifier, int offset);

    /// <summary>
    /// Both moves take the item identifier together with the configuration that holds it, and they
    /// report a plain bool.
    /// </summary>
    Task<bool> MoveItemToPreviousCategory(Guid menuItemIdentifier, SharedFlowMenuConfiguration menuConfiguration);

    Task<bool> MoveToTopOfNextCategory(Guid menuItemIdentifier, SharedFlowMenuConfiguration menuConfiguration);

    void BypassServer(IMenuConfigurationAdminServer<Guid> bypassServer, ExceptionHandlerServerBusState serverBusState);
  }
}
