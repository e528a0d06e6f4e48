/*
 * A DbDataAdapter that keeps its delete, insert, select and update commands as FndAPCommand
 * fields. Both the typed public properties and the explicit IDbDataAdapter properties read and
 * write the same fields, so a command set through either view is seen by the other. The interface
 * setters cast, so a command from another provider throws InvalidCastException.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Data.Common;

namespace Weltador.Fnd.Data.ADONetProvider
{
	/// <summary>
	/// Class for DbDataAdapter
	/// </summary>
	public class FndAPDataAdapter : DbDataAdapter, IDbDataAdapter, IDataAdapter
	{
		public FndAPDataAdapter()
			: base()
		{ }

		public FndAPDataAdapter(IContainer container)
			: this()
		{
			// A null container throws before anything is registered.
			if (container == null)
				throw new ArgumentNullException("container");

			container.Add(this);
		}


		private FndAPCommand deleteCommand;
		private FndAPCommand insertCommand;
		private FndAPCommand selectCommand;
		private FndAPCommand updateCommand;

		public FndAPCommand DeleteCommand
		{
			get { return this.deleteCommand; }
			set { this.deleteCommand = value; }
		}

		public FndAPCommand InsertCommand
		{
			get { return this.insertCommand; }
			set { this.insertCommand = value; }
		}

		public FndAPCommand UpdateCommand
		{
			get { return this.updateCommand; }
			set { this.updateCommand = value; }
		}

		public FndAPCommand SelectCommand
		{
			get { return this.selectCommand; }
			set { this.selectCommand = value; }
		}


		/// <summary>
		/// The explicit interface members give IDbDataAdapter callers the same four fields,
		/// returned as IDbCommand.
		/// </summary>
		IDbCommand IDbDataAdapter.DeleteCommand
		{
			get {	return this.deleteCommand;	}
			set { this.deleteCommand = (FndAPCommand)value; }
		}

		IDbCommand IDbDataAdapter.InsertCommand
		{
			get { return this.insertCommand; }
			set { this.insertCommand = (FndAPCommand)value; }
		}

		IDbCommand IDbDataAdapter.SelectCommand
		{
			get { return this.selectCommand; }
			set { this.selectCommand = (FndAPCommand)value; }
		}

		IDbCommand IDbDataAdapter.UpdateCommand
		{
			get { return this.updateCommand; }
			set { this.updateCommand = (FndAPCommand)value; }
		}
	}
}
