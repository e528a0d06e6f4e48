/*
 * Collects the settings of a grid input item. These are a localized prompt, a source variable
 * usage, the column templates, a sequence of Guids named WriteOrder, keeper and extra trinket
 * names, and flags for adding, deleting, change tracking, selection, multi-select and
 * accept-on-select. It also holds an item style template, the row height, an identifier column
 * name and the parent input container. The constructor stores all sixteen arguments as passed,
 * without checks.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Flow.Engine.Model.UI.Grid;
using ElbeRix.Flow.Engine.Model.UI.TypeConverters.Containers;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Text;

namespace ElbeRix.Flow.Engine.Model.UI.TypeConverters.Grid.Containers
{
    public class GridItemTemplateContainer
    {
        public GridItemTemplateContainer(
            LocalizedTemplateString prompt,
            VariableUsage sourceOrNull,
            IEnumerable<GridColumnTemplate> columnTemplates,
            IEnumerable<Guid> writeOrder,
            IEnumerable<string> keeperTrinketNames,
            IEnumerable<string> extraTrinketNames,
            bool allowAdd,
            bool allowDelete,
            bool useChangeTracking,
            bool isSelectable,
            bool multiSelect,
            bool acceptOnSelect,
            TemplateString itemStyleTemplate,
            InputInteractionItemTemplateContainer parent,
            GridRowHeight rowHeight,
            string identifierColumnName
        )
        {
            Prompt = prompt;
            SourceOrNull = sourceOrNull;
            ColumnTemplates = columnTemplates;
            WriteOrder = writeOrder;
            KeeperTrinketNames = keeperTrinketNames;
            ExtraTrinketNames = extraTrinketNames;
            AllowAdd = allowAdd;
            AllowDelete = allowDelete;
            UseChangeTracking = useChangeTracking;
            IsSelectable = isSelectable;
            MultiSelect = multiSelect;
            AcceptOnSelect = acceptOnSelect;
            ItemStyleTemplate = itemStyleTemplate;
            Parent = parent;
            RowHeight = rowHeight;
            IdentifierColumnName = identifierColumnName;
        }

        public LocalizedTemplateString Prompt { get; private set; }

        /// <summary>
        /// Assigned without a null check, so code that reads it must handle null if null was passed
        /// in.
        /// </summary>
        public VariableUsage SourceOrNull { get; private set; }

        public IEnumerable<GridColumnTemplate> ColumnTemplates { get; private set; }

        /// <summary>
        /// Stored as the given sequence; nothing here checks its Guids against the identities of
        /// the column templates.
        /// </summary>
        public IEnumerable<Guid> WriteOrder { get; private set; }

        public IEnumerable<string> KeeperTrinketNames { get; private set; }
        public IEnumerable<string> ExtraTrinketNames { get; private set; }

        public bool AllowAdd { get; private set; }

        public bool AllowDelete { get; private set; }

        public bool UseChangeTracking { get; private set; }

        public bool IsSelectable { get; private set; }

        public bool MultiSelect { get; private set; }
        public bool AcceptOnSelect { get; private set; }
        public TemplateString ItemStyleTemplate { get; private set; }
        public InputInteractionItemTemplateContainer Parent { get; private set; }
        public GridRowHeight RowHeight { get; private set; }
        /// <summary>
        /// Get-only, unlike the private-set properties above; either way, only code inside this
        /// class can assign it, and here that happens in the constructor.
        /// </summary>
        public string IdentifierColumnName { get; }
    }
}
