/*
 * Builds the grid rows for input parameters. Each visible parameter becomes a RuntimeValueItem
 * tied to the workflow variable space and scope given to the adapter. Record and table parameters
 * also get a nested adapter over their child values. That nested adapter's rows receive the parent
 * row as parentMappingItem. ValueChanged on rows and PropertyChanged on nested adapters are both
 * re-raised through this adapter's OnPropertyChanged, so a value change at any depth reaches the
 * top adapter. Rows are built once, on first access, in input order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Elberix.Connector.ApiConnector.Shared.DesignTime;
using Elberix.Connector.Shared.DesignTime.Model;

namespace Elberix.Connector.UI.ApiConnector.Controls.PropertyGrid
{
    public class RuntimeValueGridAdapter : PropertyGridAdapter
    {
        private readonly WorkflowVariableCollection variableSpace;
        private readonly VariableUsage scope;
        private readonly List<InputParameterRuntimeValue> inputParameterDescriptions;

        public RuntimeValueGridAdapter(List<InputParameterRuntimeValue> inputParameterDescriptions, WorkflowVariableCollection variableSpace, VariableUsage scope)
        {
            this.inputParameterDescriptions = inputParameterDescriptions;
            this.variableSpace = variableSpace;
            this.scope = scope;
        }

        private List<IPropertyGridItem> items;
        public override IEnumerable<IPropertyGridItem> AllItems
        {
            get
            {
                if (items == null)
                    LoadItems();
                return items;
            }
        }

        /// <summary>
        /// Null for a top-level adapter. For a nested adapter it is set in the object initializer,
        /// before AllItems is first read, because LoadItems hands it to every row it makes.
        /// </summary>
        private RuntimeValueItem parentMappingItem;

        private void LoadItems()
        {
            items = new List<IPropertyGridItem>();

            foreach (var runtimeValueDescription in inputParameterDescriptions)
            {
                if (runtimeValueDescription.InputParameter.IsHidden)
                    continue;

                switch (runtimeValueDescription.InputParameter.Type)
                {
                    case VariableType.Scalar:
                        var rvi = new RuntimeValueItem(runtimeValueDescription, variableSpace, parentMappingItem, scope);
                        rvi.ValueChanged += (sender, args) =>
                        {
                            OnPropertyChanged(rvi, null);
                        };
                        items.Add(rvi);
                        break;
                    case VariableType.Record:
                    case VariableType.Table:
                        // Record and table rows are created with ColumnNamesMustMatch switched on.
                        // Scalar rows keep the default.
                        var item = new RuntimeValueItem(runtimeValueDescription, variableSpace, parentMappingItem, scope)
                        {
                            ColumnNamesMustMatch = true
                        };
                        item.ValueChanged += (sender, args) =>
                        {
                            OnPropertyChanged(item, null);
                        };
                        var ga = new RuntimeValueGridAdapter(runtimeValueDescription.ComplexContent, variableSpace, scope)
                        {
                            parentMappingItem = item
                        };
                        // A nested adapter starts expanded only when the child is in Record mode
                        // and this level's list has fewer than 5 entries, hidden ones included.
                        // For example, 4 entries gives expanded and 5 gives collapsed.
                        ga.IsExpanded = runtimeValueDescription.Mode == RuntimeMode.Record && inputParameterDescriptions.Count < 5;
                        item.SubAdapter = ga;
                        // If the sender is not a RuntimeValueItem, the cast yields null and null
                        // is passed on as the item.
                        ga.PropertyChanged += (sender, o) => { OnPropertyChanged(sender as RuntimeValueItem, o); };
                        items.Add(item);
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }
    }
}
