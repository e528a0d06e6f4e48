/*
 * Holds every parameter setting in plain auto-properties, with no validation or conversion. DbType
 * starts at AnsiString, which ConversionUtilities binds as an FndAlphaAttribute. Direction starts
 * at 0, which FndAPCommand rejects, so it must be set before execution.
 */
using System;
using System.Data;
using System.Data.Common;

namespace Weltador.Fnd.Data.ADONetProvider
{
	class FndApCommandParameter : DbParameter
	{
		public override DbType DbType
		{
			get;
			set;
		}

		public override ParameterDirection Direction
		{
			get;
			set;
		}

		public override bool IsNullable
		{
			get;
			set;
		}

		public override string ParameterName
		{
			get;
			set;
		}

		public override int Size
		{
			get;
			set;
		}

		public override string SourceColumn
		{
			get;
			set;
		}

		public override bool SourceColumnNullMapping
		{
			get;
			set;
		}

		public override DataRowVersion SourceVersion
		{
			get;
			set;
		}

		public override object Value
		{
			get;
			set;
		}

		/// <summary>
		/// FndAPCommand.ProvideCommandMeta sets this, and SetBindVariables passes it on with the
		/// bind variable.
		/// </summary>
		public string DebugBindVarName
		{
			get;
			set;
		}

		public override void ResetDbType()
		{
			throw new NotSupportedException("ResetDbType not supported");
		}
	}
}
