/*
 * The base for list controls made of rows of string cells, with column definitions, a column write
 * order and optional change tracking. Subclasses add, remove and look up rows by Guid, and each
 * row carries a RowState.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Flow.Common.Step.Controls.Columns;

namespace ElbeRix.Flow.Common.Step.Controls
{
	public abstract class ColumnListBase : Control
	{
		public abstract class Row
		{
			public Row()
			{
				Cells = new List<string>();
			}

			public List<string> Cells
			{
				get;
				set;
			}
			public RowState RowState
			{
				get;
				set;
			}
			public Guid Guid
			{
				get;
				set;
			}
		}

		public enum RowState
		{
			Unchanged,
			Changed,
			Added,
			Removed
		}

		public bool UseChangeTracking
		{
			get;
			set;
		}

		public abstract Guid AddRow();
		public abstract bool RemoveRow(Guid rowId);

		public abstract Row GetRowBase(Guid rowId);

		public List<ColumnDefinition> ColumnDefinitions
		{
			get;
			set;
		}

		public List<int> ColumnWriteOrder
		{
			get;
			set;
		}
	}
}
