using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Elberix.Connector.ApiConnector.Shared.DesignTime;
using Elberix.Connector.Shared.DesignTime.Model;

namespace Elberix.Connector.UI.ApiConnector.Controls
{
	/// <summary>
	/// Binds a record or table input parameter: either to a workflow variable of that kind (the runtime value's
	/// mode becomes Variable, its mapping expression "{name}"), or to its fields mapped one by one (mode Record for
	/// a record, CustomTable for a table). With column names given, only tables holding those columns are offered.
	/// </summary>
	public class RuntimeValueControl : UserControl
	{
		private const string MapFields = "(map the fields)";
		private readonly ComboBox comboBox = new ComboBox { Dock = DockStyle.Fill, DropDownStyle = ComboBoxStyle.DropDownList };
		private List<WorkflowVariable> candidates = new List<WorkflowVariable>();
		private InputParameterRuntimeValue runtimeValue;
		private VariableType variableType;
		private bool fieldsFollowBoundVariable;
		private bool binding;

		public RuntimeValueControl()
		{
			Height = 21;
			Controls.Add(comboBox);
			comboBox.SelectedIndexChanged += (s, e) => OnSelectionChanged();
		}

		/// <summary>Raised when the bound variable changed (or was cleared).</summary>
		public event EventHandler VariableReferenceChanged;

		public bool AllWhite
		{
			get => BackColor == Color.White;
			set => BackColor = comboBox.BackColor = value ? Color.White : SystemColors.Control;
		}

		/// <summary>The bound variable, or null while the fields are mapped one by one.</summary>
		public VariableUsage VariableUsage { get; private set; }

		/// <summary>Whether the parameter's fields can be edited: mapped one by one, or following the bound variable's.</summary>
		public bool AcceptsTableInput => VariableUsage == null || fieldsFollowBoundVariable;

		public void Bind(WorkflowVariableCollection variables, VariableUsage usageOrNull, InputParameterRuntimeValue runtimeValue, VariableType variableType, IEnumerable<string> columnNamesOrNull, bool fieldsFollowBoundVariable)
		{
			this.runtimeValue = runtimeValue;
			this.variableType = variableType;
			this.fieldsFollowBoundVariable = fieldsFollowBoundVariable;
			var columns = columnNamesOrNull?.ToList();
			candidates = variables.Where(v => v.VariableType == variableType &&
				(columns == null || columns.All(c => ((ComplexWorkflowVariable)v).Children.Any(child => child.Name == c)))).ToList();
			binding = true;
			comboBox.Items.Clear();
			comboBox.Items.Add(MapFields);
			comboBox.Items.AddRange(candidates.Select(v => (object)v.Name).ToArray());
			var bound = usageOrNull == null ? -1 : candidates.FindIndex(v => v.Name == usageOrNull.ToString());
			comboBox.SelectedIndex = bound + 1;
			VariableUsage = bound < 0 ? null : usageOrNull;
			binding = false;
		}

		/// <summary>Clears the bound variable: the fields are mapped one by one.</summary>
		public void SetEmpty()
		{
			comboBox.SelectedIndex = 0;
		}

		private void OnSelectionChanged()
		{
			if (binding)
			{
				return;
			}
			var variable = comboBox.SelectedIndex > 0 ? candidates[comboBox.SelectedIndex - 1] : null;
			VariableUsage = variable == null ? null : VariableUsage.Parse(variable.Name, variableType);
			runtimeValue.Mode = variable != null ? RuntimeMode.Variable : variableType == VariableType.Table ? RuntimeMode.CustomTable : RuntimeMode.Record;
			runtimeValue.MappingExpression = variable == null ? null : "{" + variable.Name + "}";
			VariableReferenceChanged?.Invoke(this, EventArgs.Empty);
		}
	}
}
