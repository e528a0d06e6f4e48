using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ElbeRix.Flow.Connector.Rest.Configuration;

namespace ElbeRix.Flow.Connector.Rest.ProjectTool
{
    /// <summary>
    /// Chooses the project categories of a model or model transform: the focused item's own
    /// categories start checked; GetSelectedCategories gives the checked ones after the dialog.
    /// </summary>
    internal class EditCategories : Form
    {
        private readonly CheckedListBox list = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true };

        public EditCategories(ConnectorProject project)
        {
            Text = "Categories";
            Controls.Add(list);
            var ok = new Button { Text = "OK", Dock = DockStyle.Bottom, DialogResult = DialogResult.OK };
            Controls.Add(ok);
            AcceptButton = ok;
            list.Items.AddRange(project.Categories.Cast<object>().ToArray());
            list.DisplayMember = nameof(Category.Name);
        }

        public Model FocusedModel { set => Check(value.Categories); }

        public ModelTransform FocusedModelTransform { set => Check(value.Categories); }

        private void Check(List<Category> categories)
        {
            for (var i = 0; i < list.Items.Count; i++)
                list.SetItemChecked(i, categories.Contains(list.Items[i]));
        }

        public List<Category> GetSelectedCategories() => list.CheckedItems.Cast<Category>().ToList();
    }
}
