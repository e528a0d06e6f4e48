/*
 * Groups the settings of a checklist sub-task: the pre-blurb templates, whether adding is allowed,
 * the source variable usage, the current-row and unique-id column names, a reload merge strategy
 * and the parent output sub-task container. Values are stored exactly as passed, and code outside
 * the class cannot change them afterwards.
 */
using System.Collections.Generic;
using ElbeRix.Flow.Engine.Model.UI.TypeConverters.Containers;
using ElbeRix.Flow.Engine.Model.Variables;

namespace ElbeRix.Flow.Engine.Model.UI.TypeConverters.Containers
{
    public class CheckListSubTaskTemplateContainer
    {
        public CheckListSubTaskTemplateContainer(
            IEnumerable<SubTaskItemBlurbTemplate> preBlurbTemplates,
            bool allowAdd,
            VariableUsage source,
            string currentRowName,
            string uniqueIdColumn,
            ReloadMergeStrategy reloadMergeStrategy,
            OutputSubTaskTemplateContainer parent
        )
        {
            PreBlurbTemplates = preBlurbTemplates;
            AllowAdd = allowAdd;
            Source = source;
            CurrentRowName = currentRowName;
            UniqueIdColumn = uniqueIdColumn;
            ReloadMergeStrategy = reloadMergeStrategy;
            Parent = parent;
        }

        /// <summary>
        /// Kept as the passed sequence reference, so enumerating it later reflects the source at
        /// that time.
        /// </summary>
        public IEnumerable<SubTaskItemBlurbTemplate> PreBlurbTemplates { get; private set; }

        public bool AllowAdd { get; private set; }

        public VariableUsage Source { get; private set; }

        public string CurrentRowName { get; private set; }
        public string UniqueIdColumn { get; private set; }
        public ReloadMergeStrategy ReloadMergeStrategy { get; private set; }
        public OutputSubTaskTemplateContainer Parent { get; private set; }
    }
}
