/*
 * Builds the grid rows for a list of output parameters, skipping hidden ones and ordering the rest
 * by Order and then by a key taken from the first letter of the display name or name. Scalar
 * parameters become plain rows. Record and table parameters become rows that hold a nested,
 * expanded adapter over their child values. Every row's and every nested adapter's
 * OmitStatusChanged is re-raised through this adapter's own event, so a listener on the top
 * adapter hears include or exclude changes at any depth.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Elberix.Connector.ApiConnector.Shared.DesignTime;
using Elberix.Connector.Shared.DesignTime.Model;

namespace Elberix.Connector.UI.ApiConnector.Controls.PropertyGrid
{
    public class OutputParameterGridAdapter : PropertyGridAdapter
    {
        private readonly List<OutputParameterRuntimeValue> outputParameterDescriptions;
        
        public event EventHandler<EventArgs> OmitStatusChanged;

        public OutputParameterGridAdapter(List<OutputParameterRuntimeValue> outputParameterDescriptions)
        {
            this.outputParameterDescriptions = outputParameterDescriptions;
        }

        private List<IPropertyGridItem> items;
        /// <summary>
        /// The rows are built on first access and cached, so later changes to the passed list are
        /// not reflected in them.
        /// </summary>
        public override IEnumerable<IPropertyGridItem> AllItems => items ?? (items = LoadItems());

        private List<IPropertyGridItem> LoadItems()
        {
            var items = new List<IPropertyGridItem>();

            // Parameters with equal Order are ordered by the key from FirstCharSelector; LINQ
            // ordering is stable, so full ties keep their input order.
            foreach (var runtimeValueDescription in outputParameterDescriptions.OrderBy(d => d.OutputParameter.Order).ThenBy(FirstCharSelector))
            {
                if (runtimeValueDescription.OutputParameter.IsHidden)
                    continue;

                switch (runtimeValueDescription.OutputParameter.Type)
                {
                    case VariableType.Scalar:
                        var item = new OutputParameterGridItem(runtimeValueDescription);
                        item.OmitStatusChanged += (sender, args) => OmitStatusChanged?.Invoke(sender, EventArgs.Empty);
                        items.Add(item);
                        break;
                    case VariableType.Record:
                    case VariableType.Table:
                        var complexItem = new OutputParameterGridItem(runtimeValueDescription);
                        complexItem.OmitStatusChanged += (sender, args) => OmitStatusChanged?.Invoke(sender, EventArgs.Empty);
                        // The nested adapter wraps the parameter's ComplexContent and starts
                        // expanded, so child rows show without a click.
                        var ga = new OutputParameterGridAdapter(runtimeValueDescription.ComplexContent) {IsExpanded = true};
                        ga.OmitStatusChanged += (sender, args) => OmitStatusChanged?.Invoke(sender, EventArgs.Empty);
                        complexItem.SubAdapter = ga;
                        items.Add(complexItem);
                        break;
                    default:
                        // Any type other than Scalar, Record or Table aborts the whole load, not
                        // only that row.
                        throw new ArgumentOutOfRangeException();
                }
            }

            return items;
        }

        /// <summary>
        /// Returns a sort key from the first character. A lowercase display name is shifted down by
        /// 500, so 'a' (97) becomes -403 and sorts before 'A' (65). A blank display name falls back
        /// to the unshifted first character of Name. A blank name as well gives 1000, which puts it
        /// after ASCII letters.
        /// </summary>
        private static int FirstCharSelector(OutputParameterRuntimeValue d)
        {
            if (string.IsNullOrWhiteSpace(d.OutputParameter.DisplayName))
            {
                if (string.IsNullOrWhiteSpace(d.OutputParameter.Name))
                    return 1000;
                return d.OutputParameter.Name[0];
            }
            if (char.IsLower(d.OutputParameter.DisplayName[0]))
                return d.OutputParameter.DisplayName[0] - 500;
            return d.OutputParameter.DisplayName[0];
        }
    }
}
