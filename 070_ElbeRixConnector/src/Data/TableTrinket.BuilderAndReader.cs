using System;
using System.Net.Mail;
using System.Security.Cryptography.X509Certificates;
using System.Collections.Generic;
using System.Linq;
namespace ElbeRix.Connector.Data
{
	/// <summary>
	///  This class is used to build up a Table Trinket from scratch.
	///  
	///  Rows are then built up by adding name-value pairs for the columns in 
	///  the order they are to appear.  The names of these columns must be added 
	///  in the order they are to be appended - it is not allowed to 
	///  try to set the value of a column name which has already passed in the format.
	/// </summary>
	public class TableTrinketBuilder
	{
		/// <summary>
		/// This field is used to store whether we are currently appending to the 
		/// first row of data or not.  Until the first row has had at least one column added 
		/// to it, we allow any number of other columns to be added.
		/// </summary>
		private bool firstRow = true;

		/// <summary>
		/// This field stores the set of column names in order.
		/// </summary>
		private List<string> columnNames;

		/// <summary>
		/// This field stores the row data.
		/// </summary>
		private List<List<Trinket>> rows;

		/// <summary>
		/// This field stores the index of the current column.
		/// </summary>
		private int columnIndex;

		/// <summary>
		/// Creates a new instance of TableTrinketBuilder.
		/// </summary>
		/// <param name="columnCount">(Optional) The number of columns that will be in each row.</param>
		public TableTrinketBuilder(int columnCount)
		{
			// columnCount is only a capacity hint for the name list; the first row still fixes the
			// real column count.
			this.columnNames = new List<string>(columnCount);
			this.rows = new List<List<Trinket>>();
		}

		/// <summary>
		/// Creates a new instance of TableTrinketBuilder.
		/// </summary>
		/// <param name="columnCount">(Optional) The number of columns that will be in each row.</param>
		/// <param name="rowCount">(Optional) The number of rows that will be added.</param>
		public TableTrinketBuilder(int columnCount, int rowCount)
		{
			this.columnNames = new List<string>(columnCount);
			this.rows = new List<List<Trinket>>(rowCount);
		}
		
		/// <summary>
		/// Appends a row to the table trinket we are building.
		/// After this has been called the row is uncommited and the 
		/// AppendColumn() method can be called to descibe the row.
		/// </summary>
		public void AppendRow()
		{
			// A first row with no columns leaves firstRow true for the next row too, so the second
			// row would then define the names.
			if (rows.Any())
			{
				// This is not the first row
				firstRow = false;

				// Create the list.  Use the size of the first row as the starter size 
				// to save copying.
				this.rows.Add (new List<Trinket>(columnNames.Count));
			}
			else
			{
				// This is the first row so we don't know how big it needs to be
				// yet.
				rows.Add (new List<Trinket>());
			}
			
			// Each new row must restate the column names from the first position onward.
			columnIndex = 0;
		}

		/// <summary>
		/// This method appends a column to the current row.  This method will fail if this is
		/// the first row and we are going to add a name that exists for the next column which already exists.
		/// i.e. The first row must contain unique names for each row and must be added in order.
		/// </summary>
		/// <param name="name">The name of the column.</param>
		/// <param name="value">The value of the column.</param>
		public void AppendColumn(string name, Trinket value)
		{
			if (!rows.Any())
			{
				throw new InvalidOperationException("You must call AppendRow() before adding any rows");
			}

			// If we are still on the first row we can add columns with any
			// header
			if (firstRow)
			{
				// Names are not checked for duplicates here, so the first row can hold the same
				// name twice.
				columnNames.Add (name);
			}
			else
			{
				// A later row may stop short of the first row's width; only longer rows are
				// rejected.
				if (columnIndex >= columnNames.Count)
				{
					throw new InvalidOperationException("The first row of a TableTrinketBuilder sets the number of columns; subsequent rows cannot have more columns.");	
				}

				// Check the header we provide matches the header we have already added.
				if (columnNames[columnIndex] != name)
				{
					// Names are compared with ordinal, case-sensitive string equality.
					throw new InvalidOperationException (string.Format("The column already has a different name."));
				}
			}

			// Add this column to the current row
			this.rows[RowIndex].Add (value);
			columnIndex++;
		}

		/// <summary>
		/// Converts the entire inputted data contained in this TableTrinketBuilder into an immutable TableTrinket object.
		/// The resulting object can then be used anywhere in the Connector API that it is valid wherever
		/// a Trinket is acceptable.
		/// </summary>
		public TableTrinket ToTableTrinket()
		{
			// The builder's own lists are handed over, so appending after this call would reach
			// the built table.
			return new TableTrinket(columnNames, rows);
		}

		private int RowIndex
		{
			get
			{
				// Always the last row added; -1 before AppendRow, which AppendColumn guards
				// against.
				return this.rows.Count - 1;
			}
		}
	}

	/// <summary>
	/// This class provides all the functionality of IRecordTrinketReader and IRecordSetTrinketReader but is 
	/// implemented for the TableTrinket.  Internally this class just keeps track of an integer marking which
	/// row the iteration is on and then emulates those interfaces using that row from the parent TableTrinket.
	/// 
	/// This class simply provides the column order and count of the TableTrinket and a indexer by names and indexes
	/// to get the individual values of the current row.
	/// </summary>
	public class TableTrinketReader : IDisposable
	{
		/// <summary>
		/// A field used to store a reference to the owning table.
		/// </summary>
		private TableTrinket table;

		/// <summary>
		/// A field used to store the currently selected index.
		/// -1 by default indicating that the current state of the reader is not yet 
		/// initialized to a record.
		/// </summary>
		private int index = -1;

		/// <summary>
		/// This constructor initializes the TableTrinketReader with a reference to its owning data table.
		/// This should never be called by user code (only internal Trinket code).
		/// </summary>
		/// <param name="table"></param>
		internal TableTrinketReader(TableTrinket table)
		{
			this.table = table;
		}

		/// <summary>
		/// This method advances the reader to the next row (Or firstInstance when Read is called for the first time.)
		/// Returns false when the end of the rows has been reached.
		/// </summary>
		public bool Read()
		{
			// The index moves even when Read returns false, so it keeps growing on repeated calls
			// past the end.
			return ++index < table.RowCount;	
		}

		/// <summary>
		/// This indexer provides access to the column with the name <paramref name="columnName"/>
		/// at the current row position.
		/// To check what current row position is currently valid, always call the Read method at least once and
		/// ensure it returns true before making use of this value.
		/// Read can be called repeatedly until it returns false which means all rows have been read.
		/// </summary>
		/// <param name="columnName">The name of the column to access.</param>
		/// <returns>The Trinket containining the value of the field.</returns>
		public Trinket this[string columnName] 
		{ 
			get 
			{
				// Only valid after Read has returned true; before that the index is -1.
				return table[index, columnName];
			}
		}

		/// <summary>
		/// This indexer provides access to the column at position <paramref name="columnIndex"/>
		/// in the current row position.
		/// To check what current row position is currently valid, always call the Read method at least once and
		/// ensure it returns true before making use of this value.
		/// Read can be called repeatedly until it returns false which means all rows have been read.
		/// </summary>
		/// <param name="columnIndex">The position of the column to access.</param>
		/// <returns>The Trinket containining the value of the field.</returns>
		public Trinket this[int columnIndex] 
		{
			get 
			{
				return table[index, columnIndex];
			}
		}

		/// <summary>
		/// Holds no resources of its own, so there is nothing to release.
		/// </summary>
		public void Dispose()
		{
		}
	}
}
