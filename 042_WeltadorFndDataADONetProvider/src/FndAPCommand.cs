/*
 * An ADO.NET DbCommand that runs its text through Fnd PL/SQL commands obtained from the
 * connection's factory methods. Each Execute method creates a fresh command and copies in the text
 * and debug metadata. It then binds the parameters, executes, and writes output and in-out values
 * back into the parameter collection. Debug names and the caller frame come from
 * ProvideCommandMeta or ProvideSelectCommandMeta, so these must be called before execution to have
 * any effect. Any failure is wrapped in FndApException.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Diagnostics;
using System.Reflection;
using Weltador.Fnd.AccessProvider.PLSQL;
using Weltador.Fnd.Core;

namespace Weltador.Fnd.Data.ADONetProvider
{
	/// <summary>
	/// Class for DbCommand
	/// </summary>
	public class FndAPCommand : DbCommand
	{
		FndAPConnection connection;
		int commandTimeout;
		int fetchSize;
		string commandText;
		FndAPTransaction transaction;
		FndApCommandParameterCollection parameters;
		/// <summary>
		/// Read once per process in the static constructor. It falls back to 103 when the setting
		/// is missing or is not an integer.
		/// </summary>
		private static readonly int defaultFetchSize;
		FndPLSQLSelectCommandReader reader;
		private string debugAppStackFrame;
		private string debugContextName;
		/// <summary>
		/// ProvideSelectCommandMeta appends to this list without clearing it, so calling it twice
		/// sends each into-column to the command twice.
		/// </summary>
		private IList<DebugIntoColumnMeta> debugIntoColumnMeta = new List<DebugIntoColumnMeta>();

		static FndAPCommand()
		{
			if (!int.TryParse(FndSettingsReader.GetValue("defaultFetchSize"), out defaultFetchSize))
			{
				defaultFetchSize = 103;
			}
		}

		/// <summary>
		/// Commands can only be built through the internal constructors, which take the connection.
		/// </summary>
		private FndAPCommand()
		{}

		internal FndAPCommand(FndAPConnection connection)
		{
			this.connection = connection;
			this.fetchSize = defaultFetchSize;
			this.parameters = new FndApCommandParameterCollection();
		}

		internal FndAPCommand(FndAPConnection connection, IContainer container):this(connection)
		{
			if (container == null)
				throw new ArgumentNullException("container");

			container.Add(this);
		}

		public int FetchSize
		{
			get { return fetchSize; }
			// If ExecuteDbDataReader has already opened a cursor, the new size is also pushed to
			// that live reader.
			set
			{
				this.fetchSize = value;
				if (this.reader != null)
					this.reader.FetchSize = this.fetchSize;
			}
		}

		/// <summary>
		/// The application stack frame is captured here, at call time, not when the command runs.
		/// Each key is matched against parameter names exactly, so parameters must be added first,
		/// and a key ":id" does not match a parameter named "id". Keys that match nothing are
		/// skipped.
		/// </summary>
		public void ProvideCommandMeta(string debugContextName, IList<KeyValuePair<string, string>> debugBindColumnMeta)
		{
			this.debugContextName = debugContextName;
			this.debugAppStackFrame = this.StackFrameExtract();

			if (debugBindColumnMeta == null)
			{
				return;
			}

			int index = 0;

			foreach (var meta in debugBindColumnMeta)
			{
				index = this.Parameters.IndexOf(meta.Key);
				if (index >= 0)
				{
					((FndApCommandParameter)this.Parameters[index]).DebugBindVarName = meta.Value;
				}
			}
		}

		/// <summary>
		/// The (DbType, max length, name) tuples are only passed on by the select-style Execute
		/// methods. ExecuteNonQuery does not use them.
		/// </summary>
		public void ProvideSelectCommandMeta(string debugContextName, IList<KeyValuePair<string, string>> debugBindColumnMeta, IList<Tuple<DbType, int, string>> debugIntoColumnMeta)
		{
			this.ProvideCommandMeta(debugContextName, debugBindColumnMeta);

			if (debugIntoColumnMeta == null)
			{
				return;
			}

			foreach (var meta in debugIntoColumnMeta)
			{
				this.debugIntoColumnMeta.Add(new DebugIntoColumnMeta(meta.Item1, meta.Item2, meta.Item3));
			}
		}

		/// <summary>
		/// A stack frame within the user domain in the form of a multi-line string.
		/// </summary>
		private string StackFrameExtract()
		{
			// Passing false captures frames without file and line information; only method and
			// type data are read below.
			StackTrace stackTrace = new StackTrace(false);
			// Frames run innermost first, so this returns the nearest caller whose module name
			// starts with "Weltador.Application.". Its parts are separated by a carriage return
			// alone.
			foreach (StackFrame frame in stackTrace.GetFrames())
			{
				MethodBase methodBase = frame.GetMethod();
				if (methodBase.DeclaringType.Module.Name.StartsWith("Weltador.Application."))
				{
					return string.Format("Module: {0}\rNamespace: {1}\rObject: {2}\rMethod: {3}", methodBase.Module, methodBase.DeclaringType.Namespace, methodBase.DeclaringType.Name, methodBase.Name);
				}
			}

			// Empty when no frame on the stack belongs to a matching module.
			return string.Empty;
		}

		public override void Cancel()
		{
			throw new NotSupportedException("Cancel not supported");
		}

		public override void Prepare()
		{
		}

		public override CommandType CommandType
		{
			get
			{
				// Always Text; the setter discards whatever is assigned.
				return CommandType.Text;
			}
			set
			{
				;
			}
		}

		/// <summary>
		/// The behavior flags are not used. The order matters: into-column metadata and bind
		/// variables must be on the command before the cursor opens, and output binds are read only
		/// after execution. The reader is kept in a field so later FetchSize changes reach it.
		/// </summary>
		protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
		{
			FndPLSQLSelectCommand fc = FndAPConnection.CreateFndPLSQLCursorSelectCommand(connection);

			try
			{
				fc.CommandText = commandText;
				fc.DebugAppStackFrame = this.debugAppStackFrame;
				fc.DebugContextName = this.debugContextName;
				SetIntoColumnMeta(fc);
				SetBindVariables(fc);

				this.reader = fc.ExecuteCursorReader("", fetchSize);

				ReadBindVariables(fc);

				return new FndAPReader(this.reader);
			}
			catch (Exception e)
			{
				throw new FndApException("Error in FndApCommand.ExecuteDbDataReader", e);
			}
		}

		/// <summary>
		/// The whole result is read into a table. Only the first cell of the first row is returned,
		/// converted with ToString, so the caller gets a string rather than the column's own type,
		/// or null when there are no rows.
		/// </summary>
		public override object ExecuteScalar()
		{
			FndPLSQLSelectCommand fc = FndAPConnection.CreateFndPLSQLSelectCommand(connection);

			try
			{
				fc.CommandText = commandText;
				fc.DebugAppStackFrame = this.debugAppStackFrame;
				fc.DebugContextName = this.debugContextName;
				SetIntoColumnMeta(fc);
				SetBindVariables(fc);

				FndDataTable dataTable = fc.ExecuteReader("");

				ReadBindVariables(fc);

				if (dataTable.Rows.Count > 0)
					return dataTable.Rows[0][0].ToString();
				else
					return null;
			}
			catch (Exception e)
			{
				throw new FndApException("Error in FndApCommand.ExecuteScalar", e);
			}
		}

		/// <summary>
		/// Into-column metadata is not sent here, and the result is always 0 whatever the statement
		/// affected.
		/// </summary>
		public override int ExecuteNonQuery()
		{
			FndPLSQLCommand fc = FndAPConnection.CreateFndPLSQLCommand(connection);

			try
			{
				fc.CommandText = commandText;
				fc.DebugAppStackFrame = this.debugAppStackFrame;
				fc.DebugContextName = this.debugContextName;
				SetBindVariables(fc);

				fc.ExecuteNonQuery();

				ReadBindVariables(fc);

				return 0;
			}
			catch (Exception e)
			{
				throw new FndApException("Error in FndApCommand.ExecuteNonQuery", e);
			}
		}

		public override int CommandTimeout
		{
			get
			{
				return commandTimeout;
			}
			set
			{
				commandTimeout = value;
			}
		}

		protected override System.Data.Common.DbParameter CreateDbParameter()
		{
			return new FndApCommandParameter();
		}

		[DesignOnly(true), Browsable(false), DefaultValue(true), EditorBrowsable(EditorBrowsableState.Never)]
		public override bool DesignTimeVisible
		{
			get
			{
				return false;
			}
			set
			{;}
		}


		protected override DbConnection DbConnection
		{
			get
			{
				return connection;
			}
			set
			{
				// The cast means assigning a connection of another provider throws
				// InvalidCastException.
				connection = (FndAPConnection)value;
			}
		}

		public override UpdateRowSource UpdatedRowSource
		{
			get
			{
				return UpdateRowSource.None;
			}
			set
			{;}
		}
		
		public override string CommandText
		{
			get
			{
				return commandText;
			}
			set
			{
				commandText = value;
			}
		}

		protected override DbParameterCollection DbParameterCollection
		{
			get
			{
				return this.parameters;
			}
		}

		protected override DbTransaction DbTransaction
		{
			get
			{
				return transaction;
			}
			set
			{
				transaction = (FndAPTransaction)value;
			}
		}

		/// <summary>
		/// ReturnValue is treated as Out, so it is read back like an output parameter. Values
		/// outside the four named directions, including the default 0, throw.
		/// </summary>
		private FndBindVariableDirection GetDirection(FndApCommandParameter parameter)
		{
			FndBindVariableDirection direction = FndBindVariableDirection.In;

			switch (parameter.Direction)
			{
				case ParameterDirection.Input:
					direction = FndBindVariableDirection.In;
					break;
				case ParameterDirection.InputOutput:
					direction = FndBindVariableDirection.InOut;
					break;
				case ParameterDirection.Output:
					direction = FndBindVariableDirection.Out;
					break;
				case ParameterDirection.ReturnValue:
					direction = FndBindVariableDirection.Out;
					break;
				default:
					throw new InvalidOperationException("Invalid FndApCommandParameter direction");
			}

			return direction;
		}

		

		/// <summary>
		/// Holds one ProvideSelectCommandMeta tuple until SetIntoColumnMeta passes it to a select
		/// command.
		/// </summary>
		private class DebugIntoColumnMeta
		{
			public DebugIntoColumnMeta(DbType type, int maxLength, string varName)
			{
				this.Type = type;
				this.MaxLength = maxLength;
				this.VarName = varName;
			}

			public DbType Type { get; set; }
			public int MaxLength { get; set; }
			public string VarName { get; set; }
		}

		private FndAttribute GetFndAttributeForParameter(FndApCommandParameter parameter)
		{
			return ConversionUtilities.GetFndAttributeForParameter(parameter);
		}

		/// <summary>
		/// Parameters are bound in collection order, each with its converted attribute and the
		/// debug name set by ProvideCommandMeta.
		/// </summary>
		private void SetBindVariables(FndPLSQLCommand command)
		{
			foreach (FndApCommandParameter parameter in parameters)
			{
				FndBindVariableDirection direction = this.GetDirection(parameter);

				FndAttribute attribute = this.GetFndAttributeForParameter(parameter);

				// Every colon is stripped from the name, and ReadBindVariables looks the parameter
				// up again as ":" + name, then as the bare name. Out and in-out parameters therefore
				// need one leading colon or none, e.g. ":id" and "id" both bind as "id".
				FndBindVariable bindVariable = new FndBindVariable(direction, parameter.ParameterName.Replace(":", ""), attribute, parameter.DebugBindVarName);
				command.BindVariables.Add(bindVariable);
			}
		}

		/// <summary>
		/// The DbType is turned into an attribute kind by creating a throwaway attribute. An
		/// unsupported DbType therefore throws here, and the Execute method wraps the error.
		/// </summary>
		private void SetIntoColumnMeta(FndPLSQLSelectCommand selectCommand)
		{
			foreach (DebugIntoColumnMeta meta in this.debugIntoColumnMeta)
			{
				selectCommand.AddSelectColumnMeta(
					ConversionUtilities.CreateFndAttributeFromDbType(meta.Type).GetAttributeType(),
					meta.MaxLength,
					meta.VarName);
			}
		}

		/// <summary>
		/// Only Out and InOut variables are copied back, and a null result becomes DBNull in the
		/// parameter's Value.
		/// </summary>
		private void ReadBindVariables(FndPLSQLCommand command)
		{
			foreach (FndBindVariable bindVariable in command.BindVariables)
			{
				if (bindVariable.Direction == FndBindVariableDirection.InOut || bindVariable.Direction == FndBindVariableDirection.Out)
				{
					// The colon-prefixed name is tried first, so if both ":id" and "id" exist,
					// ":id" receives the value.
					int index = parameters.IndexOf(":" + bindVariable.Name);
					if (index < 0)
						index = parameters.IndexOf(bindVariable.Name);
					parameters[index].Value = ConversionUtilities.GetValueFromAttribute(bindVariable.Value);
				}
			}
		}
	}
}
