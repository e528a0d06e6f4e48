/*
 * Collects a grid input item's state: the prompt, column containers, cell data as rows of strings,
 * a style template, selected row ids, extra RecordTrinket values keyed by row Guid, keeper
 * trinkets, an optional intrinsic sorting and the parent input container.
 */
namespace ElbeRix.Flow.Engine.Runtime.UI.TypeConverters.Containers
{
    using System;
    using System.Collections.Generic;
    using ElbeRix.Flow.Engine.Runtime.Data;
    using ElbeRix.Flow.Engine.Runtime.UI.Grid;
    using ElbeRix.Flow.Engine.Runtime.UI.Grid.TypeConverters.Containers;
    using ElbeRix.Flow.Engine.Text;
    using ElbeRix.Framework.Util;

    public class GridItemContainer
    {
        public GridItemContainer(
            string prompt,
            IEnumerable<GridColumnContainer> columnContainers,
            List<List<string>> data,
            TemplateString style,
            Guid[] selectedRowIds,
            Dictionary<Guid, RecordTrinket> extras,
            TrinketDictionary keeperTrinkets,
            IMaybe<GridSortingInfo> intrinsicSorting,
            InputInteractionItemContainer parent)
        {
            this.Prompt = prompt;
            this.ColumnContainers = columnContainers;
            // Data, SelectedRowIds and Extras keep the same list, array and dictionary objects the
            // caller passed, not copies. Later edits to those objects show through these
            // properties.
            this.Data = data;
            this.Style = style;
            this.SelectedRowIds = selectedRowIds;
            this.Extras = extras;
            this.KeeperTrinkets = keeperTrinkets;
            this.IntrinsicSorting = intrinsicSorting;
            this.Parent = parent;
        }

        public Guid[] SelectedRowIds { get; private set; }

        public TemplateString Style { get; private set; }

        public InputInteractionItemContainer Parent { get; private set; }

        public TrinketDictionary KeeperTrinkets { get; private set; }

        /// <summary>
        /// Only IntrinsicSorting and Prompt are get-only. The rest have private setters, but
        /// nothing in the class calls them, so every value stays as constructed.
        /// </summary>
        public IMaybe<GridSortingInfo> IntrinsicSorting { get; }

        public string Prompt { get; }

        public IEnumerable<GridColumnContainer> ColumnContainers { get; private set; }

        public List<List<string>> Data { get; private set; }

        public Dictionary<Guid, RecordTrinket> Extras { get; private set; }
    }
}
