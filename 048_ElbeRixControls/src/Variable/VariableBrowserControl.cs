/*
 * Shows the variables of an IVariableSpace as a drop-down tree and reports which one the user
 * picked. Bind rebuilds the tree for a set of target types. It may add a "None" entry, walks
 * records recursively through AddChildNodes, and then selects either the node whose usage equals
 * the one passed in or a prepended error node that stands for it. AddChildNodes stores the match
 * in the nodeToSelect field, which Bind resets before each walk and reads afterwards.
 * VariableUsage reads the selection back, and each selection change is re-raised as
 * VariableReferenceChanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Designer.CodeEditor;
using ElbeRix.Resource.Properties;
using ElbeRix.Framework.Util;

namespace ElbeRix.Controls.Variable
{
    public class VariableBrowserControl : UserControl
    {
        private readonly ComboTreeBox comboTreeBox;

        public VariableBrowserControl()
        {
            InitializeComponent();
            
            comboTreeBox = new ComboTreeBox();
            // Marks every wheel event over the box as handled, so the box's default wheel
            // processing does not run.
            comboTreeBox.MouseWheel += delegate(object s, MouseEventArgs e)
            {
                ((HandledMouseEventArgs)e).Handled = true;
            };
            this.Controls.Add(comboTreeBox);
            comboTreeBox.Dock = DockStyle.Fill;

            comboTreeBox.ShowPath = true;
            comboTreeBox.PathSeparator = ".";
            comboTreeBox.NullValue = "None";
            comboTreeBox.Font = new System.Drawing.Font("Segoe UI", comboTreeBox.Font.Size);
            // The order of these images fixes the ImageIndex values used below: 0 simple variable,
            // 1 record, 2 table, 3 error node, 4 None node.
            comboTreeBox.Images = new ImageList();
            comboTreeBox.Images.Images.Add(ScriptEditorIcons.VariableIcon);
            comboTreeBox.Images.Images.Add(ScriptEditorIcons.RecordIcon);
            comboTreeBox.Images.Images.Add(ScriptEditorIcons.TableIcon);
            comboTreeBox.Images.Images.Add(NcResources.error);
            comboTreeBox.Images.Images.Add(NcResources.novariable);

            comboTreeBox.SelectedNodeChanged += comboTreeBox_SelectedNodeChanged;
        }

        public bool AllWhite
        {
            get { return comboTreeBox.AllWhite; }
            set { comboTreeBox.AllWhite = value; }
        }

        public IEnumerable<WorkflowVariable.VariableType> TargetTypes { get; private set; }

        /// <summary>
        /// True only when the selected node carries a VariableUsage whose expected type is one of
        /// TargetTypes. The None node's tag is a string, so it gives false.
        /// </summary>
        private bool IsTargetTypeSelected
        {
            get
            {
                var usage = comboTreeBox.SelectedNode.With(n => n.Tag as VariableUsage);
                return usage != null && TargetTypes.Contains(usage.ExpectedType);
            }
        }

        /// <summary>
        /// Binds with all three variable types as targets and with fireEvents set.
        /// </summary>
        public void Bind(IVariableSpace variableSpace, VariableUsage variableUsageOrNull, bool allowEmptySelection)
        {
            Bind(variableSpace, variableUsageOrNull, allowEmptySelection,
                new WorkflowVariable.VariableType[]
                {
                    WorkflowVariable.VariableType.Simple,
                    WorkflowVariable.VariableType.Record,
                    WorkflowVariable.VariableType.Table
                }, true);
        }

        public void Bind(IVariableSpace variableSpace, VariableUsage variableUsageOrNull, bool allowEmptySelection, WorkflowVariable.VariableType targetType)
        {
            Bind(variableSpace, variableUsageOrNull, allowEmptySelection, Enumerable.Repeat(targetType, 1), true);
        }

        public void Bind(IVariableSpace variableSpace, VariableUsage variableUsageOrNull, bool allowEmptySelection, IEnumerable<WorkflowVariable.VariableType> targetTypes, bool fireEvents)
        {
            comboTreeBox.Nodes.Clear(fireEvents);

            this.variableSpace = variableSpace;
            this.TargetTypes = targetTypes.ToArray();
            // Reset here because AddChildNodes only sets it on a match. Otherwise a node left from
            // an earlier Bind would be selected.
            nodeToSelect = null;
            if (allowEmptySelection)
            {
                // Tagged with NULLNODE_TAG, a string rather than a VariableUsage, so selecting it
                // makes VariableUsage return null.
                var emptyNode = new ComboTreeNode(comboTreeBox.NullValue)
                {
                    Tag = NULLNODE_TAG,
                    ImageIndex = 4
                };
                comboTreeBox.Nodes.Add(emptyNode, false);
            }

            AddChildNodes(comboTreeBox.Nodes, variableSpace, Enumerable.Empty<string>(), variableUsageOrNull, new List<RecordVariable>());

            // A usage naming a variable that is no longer in the space finds no node. An error
            // node showing its text is then inserted at index 0, above even the None node, and
            // selected. Its tag is the usage itself, so VariableUsage still returns it when its
            // expected type is targeted. Without a usage, Nodes[0] is the None node when empty
            // selection is allowed, because it was added first.
            if (variableUsageOrNull != null)
            {
                if (nodeToSelect == null)
                {
                    var errorNode = new ComboTreeNode(variableUsageOrNull.ToString())
                    {
                        ImageIndex = 3,
                        Tag = variableUsageOrNull,
                        Text = variableUsageOrNull.ToString()
                    };
                    comboTreeBox.Nodes.Insert(0, errorNode, fireEvents);
                    comboTreeBox.SelectedNode = errorNode;
                }
                else
                {
                    comboTreeBox.SelectedNode = nodeToSelect;
                }
            }
            else comboTreeBox.SelectedNode = allowEmptySelection ? comboTreeBox.Nodes[0] : null;
        }

        /// <summary>
        /// Adds a node for each variable whose kind is targeted and recurses into records.
        /// processedRecords is shared across the whole Bind, so a record instance met a second
        /// time, including as a member of itself, is skipped.
        /// </summary>
        private void AddChildNodes(ComboTreeNodeCollection collection, IEnumerable<WorkflowVariable> variables, IEnumerable<string> parentPath, VariableUsage variableUsageToSelectOrNull, List<RecordVariable> processedRecords)
        {
            List<string> path = parentPath.ToList();
            foreach (WorkflowVariable variable in variables)
            {
                if (processedRecords.Contains(variable)) continue;
                ComboTreeNode node = null;
                // The usage is built from the parent record's path and this name, so member Total
                // of record Order gets a path of Order then Total. This usage is what gets
                // compared with the usage to restore.
                var variableUsage = new VariableUsage(variable.Type, path.And(variable.Name));
                if (variable is SimpleVariable && TargetTypes.Contains(WorkflowVariable.VariableType.Simple))
                {
                    node = new ComboTreeNode(variable.Name)
                    {
                        ImageIndex = 0,
                        ExpandedImageIndex = 0,
                        Tag = variableUsage
                    };
                }
                else if (variable is TableVariable && TargetTypes.Contains(WorkflowVariable.VariableType.Table))
                {
                    node = new ComboTreeNode(variable.Name)
                    {
                        ImageIndex = 2,
                        ExpandedImageIndex = 2,
                        Tag = variableUsage
                    };
                }
                else if (variable is RecordVariable)
                {
                    // A record appears when records are targeted or when some member at any depth
                    // is. For example, with only Table targeted, record Order holding table Lines
                    // shows both nodes, but selecting Order gives a null VariableUsage.
                    if (TargetTypes.Contains(WorkflowVariable.VariableType.Record) || HasDescendantsOfType(variable as RecordVariable, TargetTypes, new List<RecordVariable>()))
                    {
                        var recordVariable = (variable as RecordVariable);
                        if (recordVariable.Members.Keys.Any())
                        {
                            node = new ComboTreeNode(variable.Name)
                            {
                                ImageIndex = 1,
                                ExpandedImageIndex = 1,
                                Tag = variableUsage
                            };
                            // Marked before recursing, so the record cannot be re-entered through
                            // its own members.
                            processedRecords.Add(recordVariable);

                            // Children go under the record's node, with the record's usage path as
                            // their parent path. A record with no members gets no node at all.
                            AddChildNodes(node.Nodes, recordVariable.Members.Values, variableUsage.Path, variableUsageToSelectOrNull, processedRecords);
                        }
                    }
                }
                if (node != null)
                {
                    collection.Add(node, false);
                    // Nodes are added without raising events. A later match in the walk would
                    // replace an earlier one in nodeToSelect.
                    if (variableUsageToSelectOrNull != null && variableUsageToSelectOrNull.Equals(variableUsage))
                        nodeToSelect = node;
                }
            }
        }

        const string ERRORNODE_TAG = "ERROR";
        const string NULLNODE_TAG = "NULLNODE";

        /// <summary>
        /// Depth-first search for a member at any nesting whose Type is in types. A member record
        /// is searched only if it is not yet in processedRecords. Each caller passes a fresh list,
        /// so this search never marks records for the node-building walk.
        /// </summary>
        private bool HasDescendantsOfType(RecordVariable record, IEnumerable<WorkflowVariable.VariableType> types, List<RecordVariable> processedRecords)
        {
            processedRecords.Add(record);
            return record.Members.Values.Any(v =>
            {
                if (!types.Contains(v.Type))
                {
                    RecordVariable recordVariable = (v as RecordVariable);
                    return recordVariable != null && !processedRecords.Contains(v) && HasDescendantsOfType(recordVariable, types, processedRecords);
                }
                return true;
            });
        }

        private IVariableSpace variableSpace;
        private ComboTreeNode nodeToSelect;

        public IVariableSpace VariableSpace
        {
            get { return this.variableSpace; }
        }

        public event EventHandler VariableReferenceChanged;

        /// <summary>
        /// Null unless the selected node's usage has a targeted expected type.
        /// </summary>
        public VariableUsage VariableUsage
        {
            get
            {
                var variableUsage = comboTreeBox.SelectedNode.With(n => n.Tag as VariableUsage);

                if (!IsTargetTypeSelected)
                    return null;

                return variableUsage;
            }
        }

        /// <summary>
        /// Re-raises the combo box's selection change with this control as sender.
        /// </summary>
        void comboTreeBox_SelectedNodeChanged(object sender, EventArgs e)
        {
            if (this.VariableReferenceChanged != null)
                this.VariableReferenceChanged(this, new EventArgs());
        }

        private IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Name = "VariableBrowserControl";
            this.Size = new Size(197, 26);
            this.ResumeLayout(false);
        }
    }
}
