/*
 * Shows a workflow variable collection as a dropdown tree and reports which variable usage the
 * user picked. Bind clears the tree, stores the wanted variable types, may add a "None" entry, and
 * then calls AddChildNodes, which walks the variables recursively. AddChildNodes adds a node for
 * each matching variable and for each record that has matching descendants, which
 * HasDescendantsOfType checks. While it builds the tree, it remembers in nodeToSelect the node
 * whose usage equals the one asked for. If that usage is not in the tree, Bind inserts an error
 * node at the top and selects it. Selection changes are raised again as VariableReferenceChanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Elberix.Connector.Shared.DesignTime.Model;
using Elberix.Connector.UI.TaskConfiguration.Properties;
using Elberix.Connector.UI.TaskConfiguration.Variables;
using ElbeRix.Controls;

namespace Elberix.Connector.UI.TaskConfiguration.Controls
{
    public class VariableBrowserControl : UserControl
    {
        /// <summary>
        /// The only child control. Each node's Tag holds a VariableUsage, or NULLNODE_TAG for the
        /// "None" entry.
        /// </summary>
        private readonly ComboTreeBox comboTreeBox;
        private const string ERRORNODE_TAG = "ERROR";
        /// <summary>
        /// This Tag is a string, so `Tag as VariableUsage` gives null, and selecting "None" makes
        /// VariableUsage return null.
        /// </summary>
        private const string NULLNODE_TAG = "NULLNODE";
        private WorkflowVariableCollection variableSpace;
        /// <summary>
        /// AddChildNodes sets this during Bind. Bind resets it first so a node from an earlier
        /// binding is never reselected.
        /// </summary>
        private ComboTreeNode nodeToSelect;
        private IContainer components;

        public VariableBrowserControl()
        {
            this.InitializeComponent();

            this.comboTreeBox = new ComboTreeBox();
            // Marks every wheel event as handled so the box's default wheel handling does not run.
            // The cast assumes the arguments are HandledMouseEventArgs.
            this.comboTreeBox.MouseWheel += (s, e) => ((HandledMouseEventArgs)e).Handled = true;
            this.Controls.Add(this.comboTreeBox);

            this.comboTreeBox.Dock = DockStyle.Fill;
            this.comboTreeBox.ShowPath = true;
            this.comboTreeBox.PathSeparator = ".";
            this.comboTreeBox.NullValue = "None";
            this.comboTreeBox.Font = new Font("Segoe UI", this.comboTreeBox.Font.Size);
            this.comboTreeBox.Images = new ImageList();
            // Insertion order fixes the ImageIndex values used below: 0 simple, 1 record, 2 table,
            // 3 error node, 4 "None" node.
            this.comboTreeBox.Images.Images.Add(Resources.bullet_blue); // 0
            this.comboTreeBox.Images.Images.Add(Resources.record); // 1
            this.comboTreeBox.Images.Images.Add(Resources.application_view_columns); // 2
            this.comboTreeBox.Images.Images.Add(Resources.error); // 3
            this.comboTreeBox.Images.Images.Add(Resources.novariable); // 4

            this.comboTreeBox.SelectedNodeChanged += this.comboTreeBox_SelectedNodeChanged;
        }

        public bool AllWhite
        {
            get => this.comboTreeBox.AllWhite;
            set => this.comboTreeBox.AllWhite = value;
        }

        public IEnumerable<VariableType> TargetTypes { get; private set; }

        /// <summary>
        /// True only when the selected node's Tag is a VariableUsage whose ExpectedType is in
        /// TargetTypes. The "None" node and record containers outside the targets give false.
        /// </summary>
        private bool IsTargetTypeSelected
        {
            get
            {
                var variableUsage = this.comboTreeBox.SelectedNode.With(n => n.Tag as VariableUsage);
                return variableUsage != null && this.TargetTypes.Contains(variableUsage.ExpectedType);
            }
        }

        /// <summary>
        /// Shorthand for one target type, with events fired and tables not expanded.
        /// </summary>
        public void Bind(WorkflowVariableCollection variableSpace, VariableUsage variableUsageOrNull, bool allowEmptySelection, VariableType targetType)
        {
            this.Bind(variableSpace, variableUsageOrNull, allowEmptySelection, Enumerable.Repeat(targetType, 1), true);
        }

        public void Bind(WorkflowVariableCollection variableSpace, VariableUsage variableUsageOrNull, bool allowEmptySelection, IEnumerable<VariableType> targetTypes, bool fireEvents, bool expandTable = false)
        {
            this.comboTreeBox.Nodes.Clear(fireEvents);
            this.variableSpace = variableSpace;
            // ToArray takes a snapshot, so a lazy sequence is not evaluated again on every
            // Contains check.
            this.TargetTypes = targetTypes.ToArray();
            this.nodeToSelect = null;

            // Adding this node before the tree keeps it at Nodes[0], which the final else branch
            // relies on.
            if (allowEmptySelection)
            {
                var nullNode = new ComboTreeNode(this.comboTreeBox.NullValue)
                {
                    Tag = NULLNODE_TAG,
                    ImageIndex = 4
                };
                this.comboTreeBox.Nodes.Add(nullNode, false);
            }
            // The root path is empty. Each Bind gets a fresh processedRecords list.
            this.AddChildNodes(this.comboTreeBox.Nodes, this.variableSpace, new string[0], variableUsageOrNull, new List<RecordWorkflowVariable>(), expandTable);
            if (variableUsageOrNull != null)
            {
                // The requested usage matched no node, for example because the variable is gone or
                // its type is not targeted. The error node shows the usage's text and carries it
                // as its Tag, so the reference stays visible.
                if (this.nodeToSelect == null)
                {
                    var errorNode = new ComboTreeNode(variableUsageOrNull.ToString())
                    {
                        ImageIndex = 3,
                        Tag = variableUsageOrNull, Text = variableUsageOrNull.ToString(),
                    };
                    this.comboTreeBox.Nodes.Insert(0, errorNode, fireEvents);
                    this.comboTreeBox.SelectedNode = errorNode;
                }
                else
                {
                    this.comboTreeBox.SelectedNode = this.nodeToSelect;
                }
            }
            else
            {
                // With no usage given, "None" is selected when it exists. Otherwise Nodes[0] would
                // be a real variable, so nothing is selected.
                this.comboTreeBox.SelectedNode = allowEmptySelection ? this.comboTreeBox.Nodes[0] : null;
            }
        }

        /// <summary>
        /// Builds nodes for one level and recurses into records, and into tables when expandTable
        /// is set. Each usage's path is the parent path plus the variable name. For example, child
        /// "Id" under record "Order" gets the path ["Order", "Id"].
        /// </summary>
        private void AddChildNodes(ComboTreeNodeCollection collection, IEnumerable<WorkflowVariable> variables, IEnumerable<string> parentPath, VariableUsage variableUsageToSelectOrNull, List<RecordWorkflowVariable> processedRecords, bool expandTable = false)
        {
            var parentList = parentPath.ToList();
            foreach (var variable in variables)
            {
                // The list is shared across the whole Bind. A record object that appears again,
                // including inside its own descendants, gets a node only the first time, which
                // stops endless recursion.
                if (processedRecords.Contains(variable))
                    continue;
                ComboTreeNode node = null;
                VariableUsage variableUsage = new VariableUsage(variable.VariableType, parentList.Concat(Enumerable.Repeat(variable.Name, 1)));

                if (variable is SimpleWorkflowVariable && this.TargetTypes.Contains(VariableType.Simple))
                {
                    node = new ComboTreeNode(variable.Name)
                    {
                        ImageIndex = 0,
                        ExpandedImageIndex = 0,
                        Tag = variableUsage
                    };
                }
                else if (variable is TableWorkflowVariable && this.TargetTypes.Contains(VariableType.Table))
                {
                    node = new ComboTreeNode(variable.Name)
                    {
                        ImageIndex = 2,
                        ExpandedImageIndex = 2,
                        Tag = variableUsage
                    };
                    if (expandTable)
                    {
                        this.AddChildNodes(node.Nodes, (variable as TableWorkflowVariable).Children, variableUsage.Path, variableUsageToSelectOrNull, processedRecords, expandTable);
                    }
                }
                else if (variable is RecordWorkflowVariable record)
                {
                    // A record is shown when records are targets or it has a matching descendant.
                    // With TargetTypes {Simple}, a record holding a simple child is shown, but one
                    // holding only tables is not.
                    if (this.TargetTypes.Contains(VariableType.Record) || this.HasDescendantsOfType(record, this.TargetTypes, new List<RecordWorkflowVariable>()))
                    {
                        // A record with no children gets no node, even when Record is a target.
                        if (record.Children.Any())
                        {
                            node = new ComboTreeNode(record.Name)
                            {
                                ImageIndex = 1,
                                ExpandedImageIndex = 1,
                                Tag = variableUsage
                            };
                            processedRecords.Add(record);
                            // Passes false, so tables nested inside records are never expanded.
                            this.AddChildNodes(node.Nodes, record.Children, variableUsage.Path, variableUsageToSelectOrNull, processedRecords, false);
                        }
                    }
                }
                // A variable that gets no node is skipped along with all its children.
                if (node != null)
                {
                    collection.Add(node, false);
                    // If several nodes match, the last one added wins.
                    if (variableUsageToSelectOrNull != null && variableUsageToSelectOrNull.Equals(variableUsage))
                    {
                        this.nodeToSelect = node;
                    }
                }
            }
        }

        /// <summary>
        /// Depth-first search for a child whose type is in types, at any depth. The record is added
        /// to processedRecords before its children are scanned, so a cycle ends instead of
        /// recursing forever.
        /// </summary>
        private bool HasDescendantsOfType(RecordWorkflowVariable record, IEnumerable<VariableType> types, List<RecordWorkflowVariable> processedRecords)
        {
            processedRecords.Add(record);
            return record.Children.Any(v => types.Contains(v.VariableType) || v is RecordWorkflowVariable r && !processedRecords.Contains(v) && this.HasDescendantsOfType(r, types, processedRecords));
        }

        public WorkflowVariableCollection VariableSpace => this.variableSpace;

        public event EventHandler VariableReferenceChanged;


        public VariableUsage VariableUsage
        {
            get
            {
                var variableUsage = this.comboTreeBox.SelectedNode.With(n => n.Tag as VariableUsage);
                // Hides a selection whose type is not targeted, such as a record container or the
                // "None" node.
                if (!this.IsTargetTypeSelected)
                    return null;
                return variableUsage;
            }
        }

        /// <summary>
        /// Raised with this control as the sender, so subscribers do not see the inner
        /// ComboTreeBox.
        /// </summary>
        private void comboTreeBox_SelectedNodeChanged(object sender, EventArgs e)
        {
            this.VariableReferenceChanged?.Invoke(this, new EventArgs());
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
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
