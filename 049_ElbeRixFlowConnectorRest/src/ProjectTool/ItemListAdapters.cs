/*
 * Turns a list of items into property-grid sub-rows. The base adapter builds one row per current
 * item, and each row draws a panel whose EDIT and DELETE buttons call back into the adapter's Edit
 * and Delete. Subclasses supply the list and decide read-only status and editing: model parameters
 * open an edit form, enum members can only be deleted, and custom headers forward both actions to
 * callbacks from the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ElbeRix.Controls.PropertyGrid;
using ElbeRix.Flow.Connector.Rest.Configuration;
using ElbeRix.Flow.Connector.Rest.ProjectTool.TreeNodes;

namespace ElbeRix.Flow.Connector.Rest.ProjectTool
{
    /// <summary>
    /// The sub-rows under a list row of the property grid: one row per item, named by the item,
    /// with EDIT and DELETE buttons (none when read-only).
    /// </summary>
    internal abstract class ItemListAdapter<T> : PropertyGridAdapter
    {
        protected abstract IEnumerable<T> Items { get; }
        protected virtual bool IsReadOnly(T item) => false;
        protected virtual bool CanEdit => true;
        protected virtual void Edit(T item) { }
        protected abstract void Delete(T item);

        /// <summary>
        /// Items is enumerated afresh on each read, so after a delete the next read of AllItems
        /// leaves the removed item out. ToList fixes the rows for that one read.
        /// </summary>
        public override IEnumerable<IPropertyGridItem> AllItems => Items.Select(i => new Row(this, i)).ToList();

        private class Row : PropertyGridItem
        {
            private readonly ItemListAdapter<T> adapter;
            private readonly T item;

            public Row(ItemListAdapter<T> adapter, T item)
            {
                this.adapter = adapter;
                this.item = item;
                // A null item gives a row with a null name rather than throwing.
                Name = item?.ToString();
                ReadOnly = adapter.IsReadOnly(item);
            }

            public override Control CreateControl()
            {
                var panel = ReusableControls.GetRowPanel();
                // Read-only rows get an empty panel with no buttons at all.
                if (ReadOnly)
                    return panel;
                var edit = ReusableControls.GetEditButton();
                edit.Click += (s, e) => adapter.Edit(item);
                // When CanEdit is false, the EDIT button is still created but hidden, which leaves
                // only DELETE visible.
                edit.Visible = adapter.CanEdit;
                // DELETE reuses the EDIT button factory for its styling and right docking, then
                // gets its own text and handler.
                var delete = ReusableControls.GetEditButton();
                delete.Text = "DELETE";
                delete.Click += (s, e) => adapter.Delete(item);
                panel.Controls.Add(edit);
                panel.Controls.Add(delete);
                return panel;
            }
        }
    }

    /// <summary>The members of a model or object parameter; inherited members are listed read-only.</summary>
    internal class ModelParametersAdapter : ItemListAdapter<ModelParameter>
    {
        private readonly IModelParameterContainer container;
        private readonly TreeNode treeNode;
        private readonly Action<ModelParameter> deleted;
        private readonly ConnectorProject project;
        private readonly bool readOnly;
        private readonly List<ModelParameter> inheritedMembers;

        public ModelParametersAdapter(IModelParameterContainer container, TreeNode treeNode, Action<ModelParameter> deleted, ConnectorProject project, bool readOnly, List<ModelParameter> inheritedMembers = null)
        {
            this.container = container;
            this.treeNode = treeNode;
            this.deleted = deleted;
            this.project = project;
            this.readOnly = readOnly;
            this.inheritedMembers = inheritedMembers ?? new List<ModelParameter>();
        }

        /// <summary>
        /// Inherited members come first, then the container's own. Only the container's own members
        /// can be removed by Delete, since inherited ones are read-only and get no buttons.
        /// </summary>
        protected override IEnumerable<ModelParameter> Items => inheritedMembers.Concat(container.Members);
        protected override bool IsReadOnly(ModelParameter item) => readOnly || item.IsInherited;

        protected override void Edit(ModelParameter item)
        {
            var grid = new AmazingPropertyGrid { CategoryComparer = UISupport.CategorySortOrder, Dock = DockStyle.Fill };
            item.SetupForPropertyGrid(grid, project, new ModelParameterTreeNode(item, false));
            // The other members of the container, without the one being edited, are passed along
            // with the validator used for new model parameters.
            UISupport.ShowEditItemForm(item, container.Members.Where(m => m != item).ToList(), "Edit model parameter", grid, Model.ValidateNewModelParameter, null, false);
            // Afterwards, the tree node's parameter children redraw their text. With no tree node,
            // this step is skipped.
            treeNode?.Nodes.OfType<ModelParameterTreeNode>().ToList().ForEach(n => n.UpdateText());
        }

        protected override void Delete(ModelParameter item)
        {
            container.Members.Remove(item);
            // The callback runs after the member is gone from the container, so it sees the
            // updated list.
            deleted(item);
        }
    }

    /// <summary>The members of an enum model (added with the row's ADD button, deleted here).</summary>
    internal class EnumModelAdapter : ItemListAdapter<string>
    {
        private readonly EnumModel enumModel;
        private readonly Action changed;

        public EnumModelAdapter(EnumModel enumModel, Action changed)
        {
            this.enumModel = enumModel;
            this.changed = changed;
        }

        protected override IEnumerable<string> Items => enumModel.EnumMembers;
        protected override bool CanEdit => false;

        protected override void Delete(string item)
        {
            // List.Remove takes out only the first matching string, so with duplicate members one
            // delete removes one copy.
            enumModel.EnumMembers.Remove(item);
            changed();
        }
    }

    /// <summary>The custom headers of an output parameter.</summary>
    internal class CustomHeadersAdapter : ItemListAdapter<Header>
    {
        private readonly List<Header> headers;
        private readonly Action<Header> edit;
        private readonly Action<Header> delete;

        public CustomHeadersAdapter(List<Header> headers, Action<Header> edit, Action<Header> delete)
        {
            this.headers = headers;
            this.edit = edit;
            this.delete = delete;
        }

        protected override IEnumerable<Header> Items => headers;
        protected override void Edit(Header item) => edit(item);
        protected override void Delete(Header item) => delete(item);
    }
}
