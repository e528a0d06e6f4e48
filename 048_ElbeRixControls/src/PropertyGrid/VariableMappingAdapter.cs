/*
 * Exposes a collection of variable mappings as property-grid items, one per mapping, each editing
 * the mapping's expression against a workflow variable space. Record and table mappings get a
 * variable browser, and other types get a text editor. Choosing a record locks its child items,
 * while choosing a table rebinds its children to a variable space made of the table's members
 * chained to the outer space. Child items are built lazily and cached.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Controls.TextBoxControls;
using ElbeRix.Controls.Variable;
using ElbeRix.Flow.Designer.CodeEditor;

namespace ElbeRix.Controls.PropertyGrid
{
    public class VariableMappingAdapter : PropertyGridAdapter
    {
        private readonly WorkflowVariableCollection variableSpace;

        public VariableMappingAdapter(VariableMappingCollection mapping, WorkflowVariableCollection variableSpace)
        {
            Mapping = mapping;
            this.variableSpace = variableSpace;
        }

        public VariableMappingCollection Mapping { get; }

        /// <summary>
        /// Each enumeration yields fresh items, so cached controls and children do not survive a
        /// second pass over AllItems.
        /// </summary>
        public override IEnumerable<IPropertyGridItem> AllItems
        {
            get
            {
                foreach (var mapping in Mapping)
                {
                    yield return new VariableMappingItem(mapping, variableSpace);
                }
            }
        }
    }

    public class VariableMappingItem : PropertyGridItem
    {
        private readonly VariableMapping mapping;
        /// <summary>
        /// Cached so that repeated CreateControl calls return the same editor and ReadOnly changes
        /// can reach it.
        /// </summary>
        private Control control;
        private List<IPropertyGridItem> children;
        private bool readOnly;
        /// <summary>
        /// Not readonly because a parent table item replaces it when its selected table changes.
        /// </summary>
        private WorkflowVariableCollection variableSpace;

        public VariableMappingItem(VariableMapping mapping, WorkflowVariableCollection variableSpace)
        {
            this.mapping = mapping;
            this.variableSpace = variableSpace;
        }

        public override Image Image
        {
            get
            {
                // Any variable type other than these three gets no icon.
                switch (mapping.VariableType)
                {
                    case WorkflowVariable.VariableType.Record:
                        return ScriptEditorIcons.RecordIcon;
                    case WorkflowVariable.VariableType.Table:
                        return ScriptEditorIcons.TableIcon;
                    case WorkflowVariable.VariableType.Simple:
                        return ScriptEditorIcons.VariableIcon;
                }

                return null;
            }
        }

        public override string Name => mapping.DisplayName ?? mapping.VariableName;

        public override bool ReadOnly
        {
            get => readOnly;
            // Pushes the flag into an already created control, so a record parent can lock or
            // unlock children after they are shown.
            set
            {
                readOnly = value;
                if (control != null)
                {
                    control.Enabled = !value;
                }
            }
        }

        public override bool ShowName => true;

        /// <summary>
        /// Built once on first access, so children capture whatever variable space this item has at
        /// that moment.
        /// </summary>
        public IEnumerable<IPropertyGridItem> Children =>
            children ?? (children = mapping.Childs.Select(c => new VariableMappingItem(c, variableSpace)).ToList<IPropertyGridItem>());

        public override Control CreateControl()
        {
            if (control != null)
            {
                return control;
            }

            if (mapping.VariableType == WorkflowVariable.VariableType.Record)
            {
                var ctrl = new VariableBrowserControl {AllWhite = true};

                ctrl.VariableReferenceChanged += (s, e) =>
                {
                    // The selected path is stored as its segments joined by the path separator and
                    // wrapped in braces, so segments A and B become "{A" + separator + "B}";
                    // clearing the selection stores null.
                    mapping.MappingExpression = ctrl.VariableUsage == null
                        ? null
                        : "{" + string.Join(VariableUsage.PathSeparator.ToString(), ctrl.VariableUsage.Path) + "}";
                    // A record mapped as a whole makes its field mappings read-only; unmapping it
                    // enables them again.
                    foreach (VariableMappingItem item in Children)
                    {
                        item.ReadOnly = ctrl.VariableUsage != null;
                    }
                };

                // The stored expression has its surrounding braces trimmed before being parsed
                // back into a usage, and an empty expression binds with no selection.
                ctrl.Bind(variableSpace,
                    string.IsNullOrEmpty(mapping.MappingExpression)
                        ? null
                        : VariableUsage.Record(mapping.MappingExpression.Trim('{', '}')),
                    true, WorkflowVariable.VariableType.Record);
                control = ctrl;
            }
            else if (mapping.VariableType == WorkflowVariable.VariableType.Table)
            {
                var ctrl = new VariableBrowserControl {AllWhite = true};

                ctrl.VariableReferenceChanged += (s, e) =>
                {
                    mapping.MappingExpression = ctrl.VariableUsage == null
                        ? null
                        : "{" + string.Join(VariableUsage.PathSeparator.ToString(), ctrl.VariableUsage.Path) + "}";
                    foreach (var item in Children.Cast<VariableMappingItem>())
                    {
                        // When the chosen table resolves, its members are placed ahead of the
                        // outer space so child editors can reference column names. Otherwise the
                        // children keep the outer space.
                        item.variableSpace = ctrl.VariableUsage == null || !ctrl.VariableUsage.CanResolveVariable(variableSpace) ? variableSpace : new WorkflowVariableCollection(ctrl.VariableUsage.ResolveVariable(variableSpace).AsTable().Members.Values).Chain(variableSpace);
                        // Children that already created an editor need it rebound to the new
                        // space.
                        item.UpdateControl();
                    }
                };

                ctrl.Bind(variableSpace,
                    string.IsNullOrEmpty(mapping.MappingExpression)
                        ? null
                        : VariableUsage.Table(mapping.MappingExpression.Trim('{', '}')),
                    true, WorkflowVariable.VariableType.Table);
                control = ctrl;
            }
            else
            {
                var editor = new VariableStringTextBox
                {
                    VariableSpace = variableSpace,
                    BorderStyle =  BorderStyle.None
                };
                // A null expression is shown as empty text, and every edit is written straight
                // back to the mapping.
                editor.CodeEditor.Text = mapping.MappingExpression ?? "";
                editor.CodeEditor.TextChanged += (s, e) => { mapping.MappingExpression = editor.CodeEditor.Text; };
                control = editor;
            }

            // Applies the current ReadOnly state, because the setter only reaches controls that
            // already exist.
            control.Enabled = !ReadOnly;
            return control;
        }

        /// <summary>
        /// Only text editors take the new space; browser controls keep their binding. The call
        /// recurses through every child, building child lists that do not exist yet.
        /// </summary>
        private void UpdateControl()
        {
            if (control is VariableStringTextBox existing)
            {
                existing.VariableSpace = variableSpace;
            }

            Children.OfType<VariableMappingItem>().ToList().ForEach(c => c.UpdateControl());
        }
    }
}
