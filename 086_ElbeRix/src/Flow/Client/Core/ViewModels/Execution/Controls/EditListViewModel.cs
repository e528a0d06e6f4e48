/*
 * Edit-list control built on the column-list base. Each row shows a large and a small text
 * resolved from the model's templates. In opt-in mode, rows carry a checkbox, and only checked
 * rows must be complete and are output. Output packs row dictionaries as string trinkets into a
 * record set under the model's Target. Whenever a row's columns change, the row re-raises IsEdited
 * and IsError and refreshes its texts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Common.Step;
using ElbeRix.Flow.Common.Step.Controls;
using ElbeRix.Flow.Common.Step.Controls.Columns;
using static ElbeRix.Flow.Common.Step.Controls.EditList;
using ElbeRix.Connector.Data;
using System.Windows.Input;

namespace ElbeRix.Flow.Client.Core.ViewModels.Execution.Controls
{
	public class EditListViewModel : ColumnListViewModelBase<EditListViewModel.Row, EditListRow>
	{
		public EditListViewModel(EditList model)
			:
				base(model)
		{
			// Prompt is assigned after the base constructor has already created the rows, so
			// CreateRow cannot rely on it.
			this.Prompt = model.Prompt;
		}

		public override bool HasExternalLabel
		{
			get
			{
				return true;
			}
		}

		public override string ExternalLabelText
		{
			get
			{
				return this.Prompt;
			}
		}

		public string Prompt { get; set; }

		public bool IsOptIn { get { return this.Model.OptIn; } }

		public ILiveValue LargeRowTextTemplate { get { return this.Model.LargeTextTemplate; } }

		public ILiveValue SmallRowTextTemplate { get { return this.Model.SmallTextTemplate; } }

		protected override Row CreateRow(Guid rowId)
		{
			var row = new Row(this, rowId);
			row.UpdateRowTexts();
			return row;
		}

		/// <summary>
		/// In opt-in mode unchecked rows are ignored, so a list with no checked rows counts as
		/// complete.
		/// </summary>
		public override bool IsComplete
		{
			get
			{
				if (this.IsOptIn)
				{
					return this.Rows.Where(r => r.IsChecked).All(r => IsRowComplete(r));
				}
				else
				{
					return base.IsComplete;
				}
			}
		}

		public override KeyValuePair<string, Trinket> Output
		{
			get
			{
				var headerNames = this.Model.ColumnDefinitions.Select(c => c.Name).ToList();

				// Without opt-in, every GUID in the model is emitted, including rows in the
				// Removed state that Rows leaves out.
				IEnumerable<Guid> rowsGuids = this.Model.RowsGuids;
				if (this.IsOptIn)
					rowsGuids = this.Rows.Where(r => r.IsChecked).Select(r => r.RowId);
				var rows =
					rowsGuids
						.Select(rowId => this.Model.GetRowDictionary(rowId))
						.Select(
							row => row.ToDictionary(
								p => p.Key,
								p => (Trinket)new StringTrinket(p.Value)));

				// "RowState" is appended after all column names, so it is always the last header.
				headerNames.Add("RowState");

				return new KeyValuePair<string, Trinket>(
					this.Model.Target,
					new RecordSetTrinket(
						new Connector.Contracts.RecordSetContract(headerNames),
						new RecordSetTrinket.SerializableRecordSetTrinketProvider(rows.ToList(), headerNames)));
			}
		}

		private Row selectedRow;

		public Row SelectedRow
		{
			get { return selectedRow; }
			set { selectedRow = value; RaisePropertyChanged("SelectedRow"); }
		}

		/// <summary>
		/// Editability depends only on the column; rowId is not used.
		/// </summary>
		public override bool IsCellEditable(Guid rowId, int col)
		{
			return IsColumnEditable(col);
		}

		/// <summary>
		/// Text columns follow IsEditable, computed columns are never editable, and value-list and
		/// checkbox columns always are.
		/// </summary>
		public override bool IsColumnEditable(int colIndex)
		{
			var column = this.model.ColumnDefinitions[colIndex];
			if (column is TextColumnDefinition)
				return ((TextColumnDefinition)column).IsEditable;
			else
				return (!(column is ComputedColumnDefinition));
		}

		private EditList Model { get { return (EditList)this.model; } }

		public class Row : ColumnListViewModelBase.RowBase
		{
			public Row(EditListViewModel parent, Guid rowId)
				: base(parent, rowId)
			{
			}

			private string largeText;
			private string smallText;

			/// <summary>
			/// Only lists without opt-in mark changed rows as edited.
			/// </summary>
			public bool IsEdited
			{
				get
				{
					return this.RowState == ColumnListBase.RowState.Changed && !this.HasCheckBox;
				}
			}

			/// <summary>
			/// Only opt-in lists report errors, and an unchecked but incomplete row counts as an
			/// error too.
			/// </summary>
			public bool IsError
			{
				get
				{
					return this.HasCheckBox && !((EditListViewModel)this.Parent).IsRowComplete(this);
				}
			}

			/// <summary>
			/// An async void method: callers do not wait, so texts may arrive after CreateRow
			/// returns. Properties are set only when a text differs, which avoids redundant
			/// notifications.
			/// </summary>
			public async void UpdateRowTexts()
			{
				var parent = (EditListViewModel)this.Parent;
				var dict = ((EditList)parent.model).GetRowDictionary(this.RowId);
				var largeText = await parent.LargeRowTextTemplate.ResolveToString(dict);
				var smallText = await parent.SmallRowTextTemplate.ResolveToString(dict);
				if (largeText != this.largeText)
					this.LargeText = largeText;
				if (smallText != this.smallText)
					this.SmallText = smallText;
			}

			protected override void OnColumnsChanged()
			{
				base.OnColumnsChanged();
				this.RaisePropertyChanged("IsEdited");
				this.RaisePropertyChanged("IsError");
				this.UpdateRowTexts();
			}

			private bool isChecked;

			/// <summary>
			/// Also raises the parent's IsComplete, because opt-in completeness depends on which
			/// rows are checked.
			/// </summary>
			public bool IsChecked
			{
				get { return isChecked; }
				set
				{
					isChecked = value;
					this.RaisePropertyChanged("IsChecked");
					((EditListViewModel)Parent).RaisePropertyChanged("IsComplete");
				}
			}

			public bool HasCheckBox
			{
				get
				{
					return ((EditListViewModel)this.Parent).IsOptIn;
				}
			}

			public string LargeText
			{
				get
				{
					return this.largeText;
				}
				set
				{
					this.largeText = value;
					this.RaisePropertyChanged("LargeText");
				}
			}

			public string SmallText
			{
				get
				{
					return this.smallText;
				}
				set
				{
					this.smallText = value;
					this.RaisePropertyChanged("SmallText");
				}
			}
		}
	}
}
