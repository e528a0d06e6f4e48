/*
 * Wraps a column-list model in row view models and keeps cells, computed columns and value-list
 * choices in step as rows are added and cells are written. The constructor builds one row view
 * model per model row that is not in the Removed state. AddRow seeds default values in the model's
 * ColumnWriteOrder before it creates the row view model. WriteCell stores a value, rewrites every
 * computed column that depends on it (recursively) and rebuilds dependent value lists. IsComplete
 * is re-raised after each change so bindings can follow whether mandatory text and value-list
 * cells are filled; subclasses supply row objects through CreateRow.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

using ElbeRix.Flow.Common.Step;
using ElbeRix.Flow.Common.Step.Controls;
using ElbeRix.Flow.Common.Step.Controls.Columns;
using ElbeRix.Connector.Data;

namespace ElbeRix.Flow.Client.Core.ViewModels.Execution.Controls
{
	public abstract class ColumnListViewModelBase<TRowVM, TRowM> : ColumnListViewModelBase
		where TRowVM : ColumnListViewModelBase.RowBase
		where TRowM : ColumnListBase.Row
	{
		private ObservableCollection<TRowVM> rows;

		/// <summary>
		/// The base field is cast on each access, so the model passed to the constructor must
		/// really be a ColumnListBase&lt;TRowM&gt;, or every use throws InvalidCastException.
		/// </summary>
		private ColumnListBase<TRowM> Model
		{
			get { return (ColumnListBase<TRowM>)this.model; }
		}

		/// <summary>
		/// Called from this constructor, which runs before a subclass constructor body, so fields
		/// the subclass assigns in its own body are still unset when rows are first created.
		/// </summary>
		protected abstract TRowVM CreateRow(Guid rowId);

		public ColumnListViewModelBase(ColumnListBase model)
			:
				base(model)
		{
			// Rows keep the order of RowsGuids. Removed rows are skipped, so a reopened list shows
			// only live rows.
			this.rows =
				new ObservableCollection<TRowVM>(
					this.Model.RowsGuids
						.Where(rowId => this.Model[rowId].RowState != ColumnListBase.RowState.Removed)
						.Select(rowId => this.CreateRow(rowId)));
		}

		/// <summary>
		/// Column writes follow ColumnWriteOrder so that a computed column can read values written
		/// before it. Text columns get DefaultValue, and checkbox columns get "True" or "False".
		/// Value-list columns are left as the model's AddRow made them.
		/// </summary>
		protected async Task AddRow()
		{
			var rowId = model.AddRow();
			foreach (var writeIndex in this.model.ColumnWriteOrder)
			{
				var column = this.model.ColumnDefinitions[writeIndex];

				if (column is TextColumnDefinition)
				{
					this.Model[rowId, writeIndex] = ((TextColumnDefinition)column).DefaultValue;
				}
				else if (column is ComputedColumnDefinition)
				{
					try
					{
						// The row dictionary is rebuilt for each computed column, so it includes
						// values written earlier in this loop; a resolution failure is swallowed
						// and the cell keeps its model value.
						this.Model[rowId, writeIndex] =
							await ((ComputedColumnDefinition)column).ValueTemplate.ResolveToString(
								this.Model.GetRowDictionary(rowId));
					}
					catch
					{
					}
				}
				else if (column is ValueListColumnDefinition)
				{
				}
				else if (column is CheckboxColumnDefinition)
				{
					if (((CheckboxColumnDefinition)column).CheckedByDefault)
						this.Model[rowId, writeIndex] = bool.TrueString;
					else
						this.Model[rowId, writeIndex] = bool.FalseString;
				}
			}
			// The row view model is created only after all defaults are in the model, so CreateRow
			// sees the seeded values.
			this.rows.Add(this.CreateRow(rowId));
			this.RaisePropertyChanged(() => this.IsComplete);
		}

		/// <summary>
		/// Pass removeFromModel as false when the model no longer holds the rows and only the view
		/// models must be dropped.
		/// </summary>
		protected void RemoveRows(IEnumerable<TRowVM> rows, bool removeFromModel = true)
		{
			if (removeFromModel)
			{
				foreach (var row in rows)
					this.Model.RemoveRow(row.RowId);
			}
			foreach (var row in rows)
				this.rows.Remove(row);
			this.RaisePropertyChanged(() => IsComplete);
		}

		public ObservableCollection<TRowVM> Rows
		{
			get
			{
				return this.rows;
			}
		}

		/// <summary>
		/// An empty row list counts as complete.
		/// </summary>
		public override bool IsComplete
		{
			get
			{
				foreach (var row in rows)
				{
					if (!IsRowComplete(row))
						return false;
				}
				return true;
			}
		}

		/// <summary>
		/// Cells are read by column index. Only text and value-list columns marked IsMandatory are
		/// checked, and a null or empty cell fails them; computed and checkbox columns never make a
		/// row incomplete.
		/// </summary>
		public virtual bool IsRowComplete(TRowVM row)
		{
			for (int i = 0; i < this.model.ColumnDefinitions.Count; i++)
			{
				var column = this.model.ColumnDefinitions[i];
				if (column is TextColumnDefinition)
				{
					if (((TextColumnDefinition)column).IsMandatory && string.IsNullOrEmpty(row[i]))
						return false;
				}
				else if (column is ValueListColumnDefinition)
				{
					if (((ValueListColumnDefinition)column).IsMandatory && string.IsNullOrEmpty(row[i]))
						return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Reloads text cells from the model and recomputes only computed columns whose template
		/// has OnlyOutsideDependencies. Unlike AddRow, a resolution exception here reaches the
		/// caller.
		/// </summary>
		public async override Task SayHello()
		{
			for (int i = 0; i < this.model.ColumnDefinitions.Count; i++)
			{
				if (this.model.ColumnDefinitions[i] is TextColumnDefinition)
				{
					foreach (var row in rows)
						row[i] = this.ReadCell(row.RowId, i);
				}
				else if (this.model.ColumnDefinitions[i] is ComputedColumnDefinition)
				{
					// Computed Columns
					var computedColumnDefinition = (ComputedColumnDefinition)this.model.ColumnDefinitions[i];
					if (computedColumnDefinition.ValueTemplate.OnlyOutsideDependencies)
					{
						foreach (var row in rows)
						{
							var dict = this.Model.GetRowDictionary(row.RowId);
							row[i] = await ((ComputedColumnDefinition)this.model.ColumnDefinitions[i]).ValueTemplate.ResolveToString(dict);
						}
					}
				}
			}
		}

		public override string ReadCell(Guid rowId, int col)
		{
			return this.Model[rowId, col];
		}

		/// <summary>
		/// Null is stored as "". First throws InvalidOperationException when no row view model has
		/// rowId, before the model is touched. For chains such as A, then B computed from A, then C
		/// computed from B, writing A rewrites B through a nested WriteCell, and that call rewrites
		/// C.
		/// </summary>
		public async override Task WriteCell(Guid rowId, int col, string value)
		{
			value = value ?? "";
			var row = this.rows.First(r => r.RowId == rowId);
			var column = this.model.ColumnDefinitions[col];
			this.Model[rowId, col] = value;
			var dict = this.Model.GetRowDictionary(rowId);

			var recomputedColumnDefinitions =
				this.model.ColumnDefinitions
					.OfType<ComputedColumnDefinition>()
					.Where(c => c.ValueTemplate.Dependencies.Contains(column.Name));
			foreach (var ccd in recomputedColumnDefinitions)
			{
				var column_index = this.model.ColumnDefinitions.IndexOf(ccd);
				try
				{
					// Re-read for each dependent column so it includes results of earlier nested
					// writes.
					dict = this.Model.GetRowDictionary(rowId);
					var newValue = await ccd.ValueTemplate.ResolveToString(dict);
					await this.WriteCell(rowId, column_index, newValue);
				}
				catch
				{
					// A failed resolution blanks the cell directly in the model, so it does not
					// cascade to columns that depend on it.
					this.Model[rowId, column_index] = "";
				}
			}

			// Any value-list column whose key-value template names the written column gets a fresh
			// choice list; if building it fails, the row gets an empty list.
			for (int vl = 0; vl < model.ColumnDefinitions.Count; vl++)
			{
				if (this.IsValueListColumn(vl)
					&& ((ValueListColumnDefinition)this.model.ColumnDefinitions[vl]).KeyValueListTemplate.Dependencies.Contains(column.Name))
				{
					try
					{
						var listSource = this.CreateCellValueList(rowId, vl);
						row.ListSources.Update(vl, listSource);
					}
					catch
					{
						row.ListSources.Update(vl, Enumerable.Empty<KeyValuePair<string, string>>());
					}
				}
			}

			this.RaisePropertyChanged(() => this.IsComplete);
		}

		public override int ColumnCount
		{
			get
			{
				return this.model.ColumnDefinitions.Count;
			}
		}

		public override bool IsValueListColumn(int colIndex)
		{
			return this.model.ColumnDefinitions[colIndex] is ValueListColumnDefinition;
		}

		public override bool IsCheckboxColumn(int colIndex)
		{
			return this.model.ColumnDefinitions[colIndex] is CheckboxColumnDefinition;
		}

		public override bool IsTextColumn(int colIndex)
		{
			return this.model.ColumnDefinitions[colIndex] is TextColumnDefinition;
		}

		public override bool IsComputedColumn(int colIndex)
		{
			return this.model.ColumnDefinitions[colIndex] is ComputedColumnDefinition;
		}

		public override bool IsForceUppercaseColumn(int colIndex)
		{
			var column = this.model.ColumnDefinitions[colIndex];
			return (column is TextColumnDefinition) && ((TextColumnDefinition)column).ForceUppercase;
		}

		/// <summary>
		/// Throws ArgumentException for a column without a value list. The result always starts
		/// with an ("", "") pair so that no choice can be picked, followed by the resolved pairs.
		/// </summary>
		protected override List<KeyValuePair<string, string>> CreateCellValueList(Guid rowId, int col)
		{
			var cd = this.model.ColumnDefinitions[col];

			// with value list only
			if (!(cd is ValueListColumnDefinition)) throw new ArgumentException("The column at the given index has no value list.");

			// Build dict of the accompanying new row to resolve value list at the given column index.
			var row = this.Model.GetRowDictionary(rowId);

			// Resolve valuelist
			var plainList = ((ValueListColumnDefinition)cd).KeyValueListTemplate;
			var resolvedValueList = new List<KeyValuePair<string, string>>
			{
				new KeyValuePair<string, string>("", "")
			};
			// Result blocks until the asynchronous resolution finishes, and a failure surfaces as
			// an AggregateException.
			resolvedValueList.AddRange(plainList.ResolveToKeyValueList(row).Result);
			return resolvedValueList;
		}

		/// <summary>
		/// Text and computed columns follow their IsVisible flag; value-list and checkbox columns
		/// are always visible.
		/// </summary>
		public override bool IsColumnVisible(int colIndex)
		{
			var definition = this.model.ColumnDefinitions[colIndex];
			if (definition is TextColumnDefinition)
				return ((TextColumnDefinition)definition).IsVisible;
			else
				return !(definition is ComputedColumnDefinition) || ((ComputedColumnDefinition)definition).IsVisible;
		}

		public override string GetColumnTitle(int col)
		{
			return this.model.ColumnDefinitions[col].Title;
		}

		/// <summary>
		/// Only text and computed columns carry a value type; any other column reports Text.
		/// </summary>
		public override TextColumnValueType GetColumnValueType(int col)
		{
			var column = this.model.ColumnDefinitions[col];
			if (column is TextColumnDefinition)
			{
				return ((TextColumnDefinition)column).ValueType;
			}
			else if (column is ComputedColumnDefinition)
			{
				return ((ComputedColumnDefinition)column).ValueType;
			}
			return TextColumnValueType.Text;
		}

		/// <summary>
		/// Only text and computed columns carry a format string; any other column gets an empty
		/// string.
		/// </summary>
		public override string GetColumnFormatString(int col)
		{
			var column = this.model.ColumnDefinitions[col];
			if (column is TextColumnDefinition)
			{
				return ((TextColumnDefinition)column).FormatString;
			}
			else if (column is ComputedColumnDefinition)
			{
				return ((ComputedColumnDefinition)column).FormatString;
			}
			return string.Empty;
		}
	}
}
