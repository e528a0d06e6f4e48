/*
 * Internal holder of a selectable list's selected indices, its multiselect flag and its row
 * containers. Nothing checks that only one index is selected when Multiselect is false, or that
 * indices fall within the rows.
 */
namespace ElbeRix.Flow.Engine.Runtime.UI.TypeConverters.Containers
{
    using System.Collections.Generic;

    internal class SelectableListRowCollectionContainer
    {
        public SelectableListRowCollectionContainer(
            IEnumerable<int> selectedIndices,
            bool multiselect,
            IEnumerable<SelectableListRowContainer> rowContainers)
        {
            this.SelectedIndices = selectedIndices;
            this.Multiselect = multiselect;
            this.RowContainers = rowContainers;
        }

        public IEnumerable<int> SelectedIndices { get; private set; }

        public bool Multiselect { get; private set; }

        public IEnumerable<SelectableListRowContainer> RowContainers { get; private set; }
    }
}
