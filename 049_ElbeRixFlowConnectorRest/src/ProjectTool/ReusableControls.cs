using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ElbeRix.Controls.Localization;
using ElbeRix.Flow.Connector.Rest.Configuration;

namespace ElbeRix.Flow.Connector.Rest.ProjectTool
{
    /// <summary>
    /// The controls the configuration classes put in their property-grid rows: a row panel, a text
    /// button docked right, a label filling the rest, and drop-downs choosing a model, enum model or
    /// model transform.
    /// </summary>
    internal static class ReusableControls
    {
        internal static Panel GetRowPanel() => new Panel { Dock = DockStyle.Fill, Height = 20 };

        internal static TextOnlyButton GetEditButton() => new TextOnlyButton { Text = "EDIT", Dock = DockStyle.Right, Width = 50, ForeColor = Color.RoyalBlue };

        /// <summary>The label takes the font of the control it stands beside.</summary>
        internal static Label GetLeftLabel(Control beside = null) => new Label { Dock = DockStyle.Fill, AutoEllipsis = true, TextAlign = ContentAlignment.MiddleLeft, Font = beside?.Font };

        /// <summary>
        /// A drop-down of the models; with showBaseAndNoneModel the undefined and empty models come
        /// first. addBaseModelLink adds a GO TO button raising toolTip (the caller selects the model's
        /// tree node); editable lets the user type a name.
        /// </summary>
        internal static Control GetModelSelectionControl(IEnumerable<Model> models, Model selected, Action<Model> setModel,
            bool showBaseAndNoneModel = true, bool addBaseModelLink = false, bool editable = false, EventHandler toolTip = null)
        {
            var choices = (showBaseAndNoneModel ? new[] { Model.Undefined, Model.None } : Enumerable.Empty<Model>()).Concat(models).Distinct().ToList();
            var combo = GetComboBox(choices, selected, setModel, editable);
            if (!addBaseModelLink || toolTip == null)
            {
                return combo;
            }
            var panel = GetRowPanel();
            var link = GetEditButton();
            link.Text = "GO TO";
            link.Click += toolTip;
            panel.Controls.Add(combo);
            panel.Controls.Add(link);
            return panel;
        }

        internal static Control GetEnumModelSelectionControl(IEnumerable<EnumModel> enumModels, EnumModel selected, Action<EnumModel> setEnumModel) =>
            GetComboBox(new[] { EnumModel.None }.Concat(enumModels).ToList(), selected, setEnumModel, false);

        internal static ModelTransformSelectControl GetModelTransformationSelectionControl(List<ModelTransform> transforms, ModelTransform selected, Action<ModelTransform> setTransform)
        {
            var control = new ModelTransformSelectControl(setTransform);
            control.Reload(transforms, selected);
            return control;
        }

        private static ComboBox GetComboBox<T>(List<T> items, T selected, Action<T> setItem, bool editable) where T : class
        {
            var combo = new ComboBox { Dock = DockStyle.Fill, DropDownStyle = editable ? ComboBoxStyle.DropDown : ComboBoxStyle.DropDownList };
            combo.Items.AddRange(items.Cast<object>().ToArray());
            combo.SelectedItem = selected;
            combo.SelectedIndexChanged += (s, e) => setItem(combo.SelectedItem as T);
            return combo;
        }
    }

    /// <summary>The model-transform drop-down; "(none)" stands for ModelTransform.None.</summary>
    internal class ModelTransformSelectControl : ComboBox
    {
        private readonly Action<ModelTransform> setTransform;
        private bool reloading;

        public ModelTransformSelectControl(Action<ModelTransform> setTransform)
        {
            this.setTransform = setTransform;
            Dock = DockStyle.Fill;
            DropDownStyle = ComboBoxStyle.DropDownList;
            SelectedIndexChanged += (s, e) =>
            {
                if (!reloading)
                    setTransform(SelectedItem as ModelTransform ?? ModelTransform.None);
            };
        }

        public void Reload(List<ModelTransform> transforms, ModelTransform selected = null)
        {
            reloading = true;
            Items.Clear();
            Items.Add(ModelTransform.None);
            Items.AddRange(transforms.Where(t => t != ModelTransform.None).Cast<object>().ToArray());
            SelectedItem = selected != null && Items.Contains(selected) ? selected : ModelTransform.None;
            reloading = false;
        }

        public void SetToNone() => SelectedItem = ModelTransform.None;
    }
}
