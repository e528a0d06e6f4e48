/*
 * A property grid item that edits one input parameter's runtime value, with an editor built the
 * first time one is requested and chosen by parameter type. Record parameters get a picker limited
 * to records of the same structure. Table parameters get a table picker, and picking a table
 * passes its columns as the variable space to child items. Other types get a type-or-script
 * editor. ReadOnly is mirrored onto the editor's Enabled state, edits are re-raised through
 * ValueChanged, and IsValid checks the stored value against the parameter's rules.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Elberix.Connector.ApiConnector.Shared.DesignTime;

using Elberix.Connector.ApiConnector.Shared.Metadata.Model;
using Elberix.Connector.Shared.DesignTime.Model;
using Elberix.Connector.UI.TaskConfiguration.Variables;


namespace Elberix.Connector.UI.ApiConnector.Controls.PropertyGrid
{
    public class RuntimeValueItem : PropertyGridItem
    {
        /// <summary>
        /// Iterator scope handed to the scalar editor. The table handler overwrites it on child
        /// items and clears it unless this item is in Record mode.
        /// </summary>
        private VariableUsage scope;

        /// <summary>
        /// Keeps the mapping itself as the value being edited. No control is built here; that waits
        /// for the first CreateControl call.
        /// </summary>
        public RuntimeValueItem(
            InputParameterRuntimeValue mapping, WorkflowVariableCollection variableSpace,
            RuntimeValueItem parentMappingItem, VariableUsage scope)
        {
            inputParameter = mapping.InputParameter;
            runtimeValue = mapping;
            this.variableSpace = variableSpace;
            this.scope = scope;
        }

        public event EventHandler<EventArgs> ValueChanged;

        public override Control CreateControl()
        {
            // The editor is cached, so later calls return the same instance and the handlers below
            // are attached only once.
            if (control != null)
            {
                return control;
            }

            if (inputParameter.Type == VariableType.Record)
            {
                // Turns the parameter's metadata into a workflow variable so that existing
                // variables can be compared against its structure.
                var mappingAsWorkflowVariable = ToWorkflowVariable(inputParameter).AsComplex();
                var compatibleVariables = new WorkflowVariableCollection(variableSpace
                    .Where(r => r is RecordWorkflowVariable a && a.RecordOfSameStructure(mappingAsWorkflowVariable as RecordWorkflowVariable)));

                var ctrl = new RuntimeValueControl
                {
                    AllWhite = true
                };

                ctrl.VariableReferenceChanged += (s, e) =>
                {
                    // Child items can be expanded only while the picker accepts table input.
                    SubAdapter.CanExpand = ctrl.AcceptsTableInput;
                    ValueChanged?.Invoke(this, EventArgs.Empty);
                };

                // A stored expression counts as a variable reference only in Variable mode, with
                // braces trimmed, so "{Order}" becomes Order. Otherwise null is passed and no
                // variable is preselected.
                ctrl.Bind(compatibleVariables, 
                    string.IsNullOrEmpty(runtimeValue.MappingExpression) ||
                    runtimeValue.Mode != RuntimeMode.Variable ? null : 
                    VariableUsage.Record(runtimeValue.MappingExpression.Trim('{', '}')), runtimeValue,
                    VariableType.Record, null, false);
                control = ctrl;
            }
            else if (inputParameter.Type == VariableType.Table)
            {
                var ctrl = new RuntimeValueControl
                {
                    AllWhite = true
                };

                ctrl.VariableReferenceChanged += (s, e) =>
                {
                    try
                    {
                        if (SubAdapter != null)
                        {
                            // Each child is pointed at the columns of the chosen table, or back at
                            // the full variable space when no table is chosen, and is then
                            // refreshed.
                            foreach (var c in SubAdapter.AllItems.OfType<RuntimeValueItem>())
                            {
                                c.scope = scope;
                                c.variableSpace = ctrl.VariableUsage == null ? variableSpace : new WorkflowVariableCollection(ctrl.VariableUsage.ResolveVariable(variableSpace).AsTable().Children);
                                // Children left in entire-data iterator mode are reset to None
                                // when this item has no scope.
                                if (scope == null && c.runtimeValue.Mode == RuntimeMode.IteratorEntireData)
                                {
                                    c.runtimeValue.Mode = RuntimeMode.None;
                                }
                                // Children keep the scope only when this item is in Record mode.
                                if (runtimeValue.Mode != RuntimeMode.Record)
                                {
                                    c.scope = null;
                                }
                                c.UpdateControl();
                            }

                            SubAdapter.CanExpand = ctrl.AcceptsTableInput;
                        }
                    }
                    catch (Exception exception)
                    {
                        // An error while resolving the table is shown to the user and the picker
                        // is cleared. ValueChanged still fires afterwards.
                        MessageBox.Show(exception.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        ctrl.SetEmpty();
                    }

                    ValueChanged?.Invoke(this, EventArgs.Empty);
                };

                // Unlike the record case, any stored expression is taken as a table reference
                // whatever the mode. With ColumnNamesMustMatch set, the picker gets the names of
                // the parameter's scalar columns; otherwise it gets null.
                ctrl.Bind(variableSpace,
                    string.IsNullOrEmpty(runtimeValue.MappingExpression) ? null :
                        VariableUsage.Table(runtimeValue.MappingExpression.Trim('{', '}')), runtimeValue,
                    VariableType.Table,
                    ColumnNamesMustMatch
                        ? inputParameter.ComplexContents.Where(c => c.Type == VariableType.Scalar)
                            .Select(c => c.Name)
                        : null, true);
                // SubAdapter may not exist yet, so expansion is set only when it does.
                if (SubAdapter != null)
                {
                    SubAdapter.CanExpand = ctrl.AcceptsTableInput;
                }

                control = ctrl;
            }
            else
            {
                var ctrl = new ApiConnectorTypeOrScriptControl();
                // Edits are re-raised with the inner editor as the sender.
                ctrl.ValueChanged += (sender, args) => { ValueChanged?.Invoke(sender, args); };
                ctrl.Bind(runtimeValue, inputParameter, this.variableSpace, this.scope);
                control = ctrl;
                // Returns early, so the ReadOnly state is applied to this control here.
                control.Enabled = !ReadOnly;
                return control;
            }

            control.Enabled = !ReadOnly;
            return control;
        }

        /// <summary>
        /// Pushes this item's current variable space into a scalar editor, then recurses so that
        /// nested items refresh their own editors too.
        /// </summary>
        private void UpdateControl()
        {
            if (control is ApiConnectorTypeOrScriptControl ctrl)
            {
                ctrl.RebindVariableSpace(variableSpace);
            }

            Children.OfType<RuntimeValueItem>().ToList()
                .ForEach(c => { c.UpdateControl(); });
        }

        private bool readOnly;
        private readonly InputParameterMetadata inputParameter;
        private readonly InputParameterRuntimeValue runtimeValue;
        private WorkflowVariableCollection variableSpace;
        private Control control;

        /// <summary>
        /// Setting ReadOnly after the editor exists updates Enabled at once; before that,
        /// CreateControl applies it.
        /// </summary>
        public override bool ReadOnly
        {
            get => readOnly;
            set
            {
                readOnly = value;
                if (control != null)
                {
                    control.Enabled = !value;
                }
            }
        }

        public override Image Image => null;

        /// <summary>
        /// Falls back to the identifier when the display name is empty or whitespace.
        /// </summary>
        public override string Name
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(inputParameter.DisplayName))
                {
                    return inputParameter.DisplayName;
                }

                return inputParameter.Identifier;
            }
        }

        public override bool ShowName => true;

        public bool ColumnNamesMustMatch { get; set; }

        /// <summary>
        /// Checks three rules in order: a constant must match the validation pattern if one is set,
        /// with a null value tested as an empty string; a constant must not be null; and a
        /// mandatory parameter must not be in None mode. For example, a mandatory parameter in None
        /// mode gives false.
        /// </summary>
        public override bool IsValid
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(inputParameter.ValidationPattern) &&
                    runtimeValue.Mode == RuntimeMode.Constant)
                {
                    if (!Regex.IsMatch((runtimeValue.Value?.ToString() ?? string.Empty),
                        inputParameter.ValidationPattern))
                    {
                        return false;
                    }
                }

                if (runtimeValue.Mode == RuntimeMode.Constant && runtimeValue.Value == null)
                {
                    return false;
                }

                if (inputParameter.IsMandatory && runtimeValue.Mode == RuntimeMode.None)
                {
                    return false;
                }

                return true;
            }
        }

        private static WorkflowVariable ToWorkflowVariable(InputParameterMetadata inputParameter)
        {
            // The filter returns true for every metadata entry, so nothing is excluded from the
            // conversion; the other arguments are passed as null.
            return inputParameter.GetAsWorkflowVariable(metadata => true, null, null, null);
        }
    }
}
