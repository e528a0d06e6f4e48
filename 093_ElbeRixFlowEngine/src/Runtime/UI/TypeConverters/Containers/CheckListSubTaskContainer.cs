/*
 * Describes a check-list sub-task: its errand item containers, whether new items may be added, the
 * current row name, the unique id column, the reload merge strategy and the parent output sub-task
 * container. Every value is stored as passed and only has a private setter.
 */
namespace ElbeRix.Flow.Engine.Runtime.UI.TypeConverters.Containers
{
    using System.Collections.Generic;
    using ElbeRix.Flow.Engine.Model.UI;
    using ElbeRix.Flow.Engine.Runtime.Data;

    public class CheckListSubTaskContainer
    {
        public CheckListSubTaskContainer(
            IEnumerable<CheckListSubTaskErrandContainer> itemContainers,
            bool allowAdd,
            string currentRowName,
            string uniqueIdColumn,
            ReloadMergeStrategy reloadMergeStrategy,
            OutputSubTaskContainer parent)
        {
            // The sequence is kept as the same object, not copied to a list. A lazily evaluated
            // query passed in is therefore enumerated again each time ItemContainers is read.
            this.ItemContainers = itemContainers;
            this.AllowAdd = allowAdd;
            this.CurrentRowName = currentRowName;
            this.Parent = parent;
            this.UniqueIdColumn = uniqueIdColumn;
            this.ReloadMergeStrategy = reloadMergeStrategy;
        }

        public IEnumerable<CheckListSubTaskErrandContainer> ItemContainers { get; private set; }

        public bool AllowAdd { get; private set; }

        public string CurrentRowName { get; private set; }

        public OutputSubTaskContainer Parent { get; private set; }

        public string UniqueIdColumn { get; private set; }

        public ReloadMergeStrategy ReloadMergeStrategy { get; private set; }
    }
}
