/*
 * Describes an item-creation sub-task: its created errand containers, its reload merge strategy
 * and the parent output sub-task container.
 */
namespace ElbeRix.Flow.Engine.Runtime.UI.TypeConverters.Containers
{
    using System.Collections.Generic;
    using ElbeRix.Flow.Engine.Model.UI;

    public class ItemCreationSubTaskContainer
    {
        public ItemCreationSubTaskContainer(
            IEnumerable<CreatedSubTaskErrandContainer> itemContainers,
            ReloadMergeStrategy reloadMergeStrategy,
            OutputSubTaskContainer parent)
        {
            this.ItemContainers = itemContainers;
            this.ReloadMergeStrategy = reloadMergeStrategy;
            this.Parent = parent;
        }

        public IEnumerable<CreatedSubTaskErrandContainer> ItemContainers { get; private set; }

        /// <summary>
        /// Get-only, unlike the other two properties, which have private setters that nothing here
        /// calls.
        /// </summary>
        public ReloadMergeStrategy ReloadMergeStrategy { get; }

        public OutputSubTaskContainer Parent { get; private set; }
    }
}
