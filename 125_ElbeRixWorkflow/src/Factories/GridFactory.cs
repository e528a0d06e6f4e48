using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Newtonsoft.Json;

using ElbeRix.Connector.Data;
using ElbeRix.Flow.Common.Step;
using ElbeRix.Flow.Common.Step.Controls.Columns;
using ElbeRix.Workflow.Language;
using ElbeRix.Workflow.Trinkets;
using ElbeRix.Workflow.Variables;

using GridControlColumnDefinition = ElbeRix.Flow.Common.Step.Controls.Columns.ColumnDefinition;
using Grid = ElbeRix.Flow.Common.Step.Controls.Grid;
using GridRow = ElbeRix.Flow.Common.Step.Controls.Grid.GridRow;
using RowState = ElbeRix.Flow.Common.Step.Controls.ColumnListBase.RowState;

namespace  ElbeRix.Workflow.Factories
{
	/// <summary>
	/// Builds a Grid control whose rows are read from a record set, with add/delete rights and
	/// optional change tracking taken from this factory.
	/// </summary>
	public class GridFactory : ColumnListFactoryBase<GridRow>
	{
		#region Properties

		/// <summary>
		/// Indicates whether rows can be added to the grid at runtime.
		/// </summary>
		public bool AllowAddRows { get; set; }

		/// <summary>
		/// Indicates whether rows can be deleted from the grid grid at runtime.
		/// </summary>
		public bool AllowDeleteRows { get; set; }

		/// <summary>
		/// Prompt of this Control.
		/// </summary> 
		public MultilanguageString Prompt
		{
			get { return this.prompt; }
			set { this.prompt = value; }
		}

		private MultilanguageString prompt = new MultilanguageString();

		#endregion

		#region CreateRows

		protected override List<GridRow> CreateRows(IEnumerable<string> columnNames, RecordSetTrinket trinket)
		{
			List<GridRow> rows = new List<GridRow>();
			// Checked once per query rather than per row, since the field set is the same for
			// every row of the reader.
			bool containsRowsStateColumn = trinket.Contract.FieldNames.Contains("RowState");

			using (var reader = trinket.GetReader())
				while (reader.Read())
				{
					// Cells are built in the order of columnNames; a column the queried table
					// lacks yields an empty string rather than a read error, so every row has one
					// cell per column.
					List<string> cells = columnNames.Select(c => trinket.Contract.FieldNames.Contains(c) ? reader[c].ToString() : "").ToList();

					// This indexes cells by ColumnDefinitions position, which only lines up when
					// columnNames lists the same columns in the same order, as CreateAsync passes
					// them.
					for (int i = 0; i < this.ColumnDefinitions.Count; i++)
						if (this.ColumnDefinitions[i] is CheckboxGridFactoryColumnDefinition)
							cells[i] = TrinketConvert.Convert<BooleanTrinket>(new StringTrinket(cells[i])).ToString();

					// Falls Änderungen verfolgt werden sollen und die abgefragte Tabelle ein Feld RowState besitzt, kann der Zustand der Datenzeilen
					// aus ebendiesem Feld bezogen werden. Andernfalls wird er auf RowState.Unchanged gesetzt.
					RowState rowState = (this.UseChangeTracking && containsRowsStateColumn && Enum.TryParse<RowState>(reader["RowState"].ToString(), out rowState)) ? rowState : RowState.Unchanged;

					// Each row gets a fresh Guid on every call, so row identities are not stable
					// between two creations of the same grid.
					rows.Add(new GridRow { RowState = rowState, Cells = cells, Guid = Guid.NewGuid() });
				}

			return rows;
		}

		#endregion

		#region CreateAsync

		/// <summary>
		/// Creates all columns of this data grid by creating the column models used to create
		/// the grid and its rows with values containing either defaults or actual data, depending
		/// on whether this is an intial execution or a step is being revisited.
		/// </summary>
		/// <param name="trinkets">Workflow trinkets.</param>
		/// <param name="languageCodes">Language codes to be used.</param>
		/// <param name="workflowTaskScheduler">Workflows task scheduler.</param>
		/// <returns>Grid control.</returns>
		public override async Task<ElbeRix.Flow.Common.Step.Controls.Control> CreateAsync(WorkflowTrinkets trinkets, List<string> languageCodes, IWorkflowTaskScheduler workflowTaskScheduler)
		{
			List<GridControlColumnDefinition> columnDefinitions = new List<GridControlColumnDefinition>();

			// Column models are awaited one after another so the resulting list keeps the order of
			// ColumnDefinitions.
			foreach (GridFactoryColumnDefinition cd in this.ColumnDefinitions)
				columnDefinitions.Add(await this.CreateColumnModel(cd, trinkets, languageCodes, workflowTaskScheduler));

			Grid grid =
				new Grid
				{
					Target = this.Target,
					IsFocusable = true,
					ColumnDefinitions = columnDefinitions,
					ColumnWriteOrder = this.ColumnWriteOrder,
					AllowAddRows = this.AllowAddRows,
					AllowDeleteRows = this.AllowDeleteRows,
					UseChangeTracking = this.UseChangeTracking
				};

			// Rows are created after the column models because their cell order follows the
			// resolved column names.
			grid.__Rows = await this.CreateData(columnDefinitions.Select(c => c.Name), trinkets, workflowTaskScheduler);
			// Only the first prompt text matching the requested languages is resolved, or an empty
			// one if none matches.
			grid.Prompt = await this.Prompt.FirstOrEmpty(languageCodes).ResolveToStringAsync(trinkets, workflowTaskScheduler).ConfigureAwait(false);

			return grid;
		}
		#endregion

		#region ExitAsync

		/// <summary>
		/// The grid keeps no value of its own here, so leaving the step checks nothing.
		/// </summary>
		public override async Task ExitAsync(WorkflowTrinkets trinkets, List<string> languageCodes, IWorkflowTaskScheduler workflowTaskScheduler)
		{
		}

		#endregion

		#region SaveStateAsync

		public override async Task SaveStateAsync(WorkflowTrinkets trinkets, List<string> languageCodes, IWorkflowTaskScheduler workflowTaskScheduler)
		{
		}

		#endregion
	}
}
