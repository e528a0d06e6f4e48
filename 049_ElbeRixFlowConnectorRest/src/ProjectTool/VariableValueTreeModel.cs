/*
 * Supplies an Aga tree view with a hierarchy of NamedTrinket values. The top level is the list
 * passed to UpdateTrinkets, records expand into their named fields, and tables expand into one
 * record per row, named by row index. Reading rows and checking leaves call async reader methods
 * on the thread pool and block the caller until they finish. UpdateTrinkets swaps the whole list
 * and raises removal, then insertion, events for the top level.
 */
using Aga.Controls.Tree;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Runtime.Data;

#nullable disable

namespace ElbeRix.Flow.Connector.Rest.ProjectTool
{
    internal class VariableValueTreeModel : ITreeModel
    {
        /// <summary>
        /// Stays null until UpdateTrinkets is first called, and GetChildren yields nothing while it
        /// is null.
        /// </summary>
        private List<NamedTrinket> trinkets;

        public event EventHandler<TreeModelEventArgs> NodesChanged;
        public event EventHandler<TreeModelEventArgs> NodesInserted;
        public event EventHandler<TreeModelEventArgs> NodesRemoved;
        public event EventHandler<TreePathEventArgs> StructureChanged;

        public IEnumerable GetChildren(TreePath treePath)
        {
            if (trinkets == null)
                yield break; // nothing more to do

            // A path whose LastNode is null stands for the invisible root, so the stored list is
            // the first level.
            if (treePath.LastNode == null)
            {
                // list the topmost nodes
                foreach (NamedTrinket trinket in trinkets)
                {
                    yield return trinket;
                }
            }
            else
            {
                NamedTrinket treeView = treePath.LastNode as NamedTrinket;
                // A node that is not a NamedTrinket, or has no value, matches neither branch below
                // and so has no children.
                Trinket trinketValue = treeView?.Trinket;

                if (trinketValue is RecordTrinket trinketRecord)
                {
                    foreach (var trinket in trinketRecord.ToTrinketDictionary())
                    {
                        yield return trinket.Value.ToNamedTrinket(trinket.Key);
                    }
                }
                else if (trinketValue is TableTrinket trinketTable)
                {
                    // Row names come from this counter, so rows show as [0], [1], [2] and so on.
                    int rowNumber = 0;
                    // GetReader is called again on every expansion, and the rows are read one at a
                    // time while the caller waits.
                    var tableTrinketReader = Task.Run(async () => await trinketTable.GetReader()).GetAwaiter().GetResult();
                    while (Task.Run(async () => await tableTrinketReader.Read()).GetAwaiter().GetResult())
                    {
                        // Each row becomes a record over the table's field names, so it expands
                        // further through the record branch.
                        yield return new NamedTrinket($"[{rowNumber++}]", tableTrinketReader.ToRecordTrinket(trinketTable.FieldNames));
                    }
                }
            }
        }

        public bool IsLeaf(TreePath treePath)
        {
            return Task.Run(async () => await IsLeafAsync(treePath)).GetAwaiter().GetResult();
        }
        private async Task<bool> IsLeafAsync(TreePath treePath)
        {
            bool isRecord = treePath.LastNode is NamedTrinket { Trinket: RecordTrinket };
            bool isTable = treePath.LastNode is NamedTrinket { Trinket: TableTrinket };

            // Records always count as expandable, and a table counts only if its reader returns a
            // first row, so an empty table is a leaf. Any other node is a leaf.
            bool isComplex = isRecord;
            if (!isComplex && isTable)
            {
                TableTrinket trinketTable = (TableTrinket)((NamedTrinket)treePath.LastNode).Trinket;
                var tableTrinketReader = await trinketTable.GetReader();
                isComplex = await tableTrinketReader.Read();
            }

            return !isComplex;
        }
        public void UpdateTrinkets(List<NamedTrinket> newTrinkets)
        {
            // The old list is kept so that the removal event reports exactly the nodes that were
            // shown.
            List<NamedTrinket> oldTrinkets = this.trinkets;

            this.trinkets = newTrinkets;
            if (oldTrinkets != null)
            {
                // Indices run from 0 to Count-1 beside the matching objects, so three old items
                // give indices 0, 1, 2.
                NodesRemoved?.Invoke(this, new TreeModelEventArgs(
                    TreePath.Empty,
                    Enumerable.Range(0, oldTrinkets.Count).ToArray(),
                    oldTrinkets.Cast<object>().ToArray()));

                NodesInserted?.Invoke(this, new TreeModelEventArgs(
                    TreePath.Empty,
                    Enumerable.Range(0, newTrinkets.Count).ToArray(),
                    newTrinkets.Cast<object>().ToArray()));
            }
            else
            {
                // On the first call there is nothing to remove. newTrinkets must not be null here
                // or above, because its Count is read.
                NodesInserted?.Invoke(this, new TreeModelEventArgs(
                    TreePath.Empty,
                    Enumerable.Range(0, newTrinkets.Count).ToArray(),
                    newTrinkets.Cast<object>().ToArray()));
            }
        }
    }
}
