/*
 * Base view model for a column-list control, where subclasses answer cell reads, writes and
 * per-column traits over a ColumnListBase model. The nested RowBase wraps one row id for binding
 * and reads each cell through the parent on every index access. Row writes go out asynchronously
 * and then raise change notifications for the indexer and the row state. Each row builds its
 * per-column value lists once, in its constructor, so the subclass's column members must already
 * work when a row is created.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using ElbeRix.Flow.Common.Step.Controls;
using ElbeRix.Flow.Common.Step.Controls.Columns;
using ElbeRix.Flow.Client.Core.Helpers;
using System.ComponentModel;

namespace ElbeRix.Flow.Client.Core.ViewModels.Execution.Controls
{
	public abstract class ColumnListViewModelBase : ControlViewModelBase
	{
		/// <summary>
		/// Shared with nested rows, which look up their RowState here by row id.
		/// </summary>
		protected ColumnListBase model;

		public ColumnListViewModelBase(ColumnListBase model)
			: base()
		{
			this.model = model;
		}

		public abstract string ReadCell(Guid rowId, int col);

		public abstract bool IsCellEditable(Guid rowId, int col);

		/// <summary>
		/// The row indexer setter does not await this task; it only chains a notification onto it.
		/// </summary>
		public abstract Task WriteCell(Guid rowId, int col, string value);

		public abstract int ColumnCount { get; }

		/// <summary>
		/// Called once per value-list column for each row, when that row's ListSourceCollection is
		/// built.
		/// </summary>
		protected abstract List<KeyValuePair<string, string>> CreateCellValueList(Guid rowId, int col);

		public abstract bool IsValueListColumn(int colIndex);

		public abstract bool IsCheckboxColumn(int colIndex);

		public abstract bool IsTextColumn(int colIndex);

		public abstract bool IsComputedColumn(int colIndex);

		public abstract bool IsForceUppercaseColumn(int colIndex);

		public abstract bool IsColumnVisible(int colIndex);

		public abstract string GetColumnTitle(int col);

		public abstract TextColumnValueType GetColumnValueType(int col);

		public abstract string GetColumnFormatString(int col);

		public abstract bool IsColumnEditable(int colIndex);

		public class RowBase : INotifyPropertyChanged
		{
			private Guid id;
			private ColumnListViewModelBase parent;
			private bool isSelected = false;

			public RowBase(ColumnListViewModelBase parent, Guid rowId)
			{
				this.id = rowId;
				this.parent = parent;
				// Building this calls the parent's ColumnCount, IsValueListColumn and
				// CreateCellValueList, so those overrides run during row construction.
				this.ListSources = new ListSourceCollection(parent, rowId);
			}

			public Guid RowId
			{
				get { return id; }
			}

			public ColumnListBase.RowState RowState
			{
				// Looked up in the model on every read rather than cached, so it shows the new
				// state once the "RowState" notification after a write makes bindings read it
				// again.
				get { return this.parent.model.GetRowBase(id).RowState; }
			}

			protected ColumnListViewModelBase Parent
			{
				get { return parent; }
			}

			public bool IsSelected
			{
				get
				{
					return this.isSelected;
				}
				set
				{
					// Raises the notification even when the value is unchanged.
					this.isSelected = value;
					this.RaisePropertyChanged("IsSelected");
				}
			}

			public string this[int col]
			{
				// No caching: every read asks the parent, so this returns whatever ReadCell gives
				// at that moment.
				get { return parent.ReadCell(id, col); }
				set 
				{ 
					// The setter returns before the write finishes, so a read straight after may
					// still show the old value. The continuation runs whether the write succeeded
					// or failed, since no continuation options are given. It runs on the caller's
					// synchronization context when one exists, else on the current scheduler.
					parent.WriteCell(id, col, value)
						.ContinueWith(t => this.OnColumnsChanged(), SynchronizationContext.Current != null ? TaskScheduler.FromCurrentSynchronizationContext() : TaskScheduler.Current);
				}
			}

			public ListSourceCollection ListSources { get; private set; }

			protected virtual void OnColumnsChanged()
			{
				// "Item[]" signals that the indexer changed, so bindings refresh every cell of the
				// row, not only the one written.
				if (PropertyChanged != null)
				{
					this.PropertyChanged(this, new PropertyChangedEventArgs("Item[]"));
					this.PropertyChanged(this, new PropertyChangedEventArgs("RowState"));
				}
			}

			protected void RaisePropertyChanged(string propertyName)
			{
				if (this.PropertyChanged != null)
				{
					this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
				}
			}

			#region Column and Cell Value List Sources

			public event PropertyChangedEventHandler PropertyChanged;

			public class ListSourceCollection : IReadOnlyList<ResettableCollection<KeyValuePair<string, string>>>
			{
				private List<ResettableCollection<KeyValuePair<string, string>>> lists;

				public ListSourceCollection(ColumnListViewModelBase parent, Guid rowId)
				{
					this.lists = new List<ResettableCollection<KeyValuePair<string, string>>>();

					// Keeps one entry per column, with null for columns that are not value lists,
					// so an index here matches a column index; for example, with three columns
					// where only column 1 is a value list, the result is [null, list, null].
					for (int col = 0; col < parent.ColumnCount; col++)
					{
						if (parent.IsValueListColumn(col))
							this.lists.Add(new ResettableCollection<KeyValuePair<string, string>>(parent.CreateCellValueList(rowId, col)));
						else
							this.lists.Add(null);
					}
				}

				public ResettableCollection<KeyValuePair<string, string>> this[int index]
				{
					get { return this.lists[index]; }
				}

				public void Update(int col, IEnumerable<KeyValuePair<string, string>> newList)
				{
					// Resets the contents of the collection already held at that index instead of
					// replacing the instance, so anything bound to it keeps the same object.
					this.lists[col].Reset(newList);
				}

				#region IReadOnlyList<ResettableCollection<KeyValuePair<string, string>>> Members

				public int Count
				{
					get { return this.lists.Count; }
				}

				public IEnumerator<ResettableCollection<KeyValuePair<string, string>>> GetEnumerator()
				{
					return this.lists.GetEnumerator();
				}

				System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
				{
					return this.lists.GetEnumerator();
				}

				#endregion

				public event PropertyChangedEventHandler PropertyChanged;
			}

			#endregion
		}
	}
}
