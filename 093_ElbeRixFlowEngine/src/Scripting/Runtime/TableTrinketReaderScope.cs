using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Framework.Util;
using ElbeRix.Flow.Engine.Runtime.Data;
using static ElbeRix.Framework.Util.Actually;

namespace ElbeRix.Flow.Engine.Scripting.Runtime
{
	/// <summary>
	/// Resolves the field names of a table to the values of the row the reader is at, so one scope
	/// serves every row as the reader advances. With an alias, the whole row is reached through the
	/// alias and the fields only through it.
	/// </summary>
	internal class TableTrinketReaderScope : ChainedExpressionScope
	{
		private readonly ITableTrinketReader reader;
		private readonly List<string> fieldNames;
		private readonly string alias;
		private RuntimeFunctions _functions;

		public TableTrinketReaderScope(IEnumerable<string> fieldNames, ITableTrinketReader reader, IExpressionScope parent, string alias = null)
				: base(parent)
		{
			this.reader = reader ?? throw new ArgumentNullException(nameof(reader));
			this.fieldNames = fieldNames.ToList();
			this.alias = alias;
		}

		public override bool IsRuntime { get { return true; } }

		protected override ValueTask<IValue> ResolveVariableOnThisLevel(string symbol)
		{
			if (String.IsNullOrEmpty(symbol))
			{
				throw new ArgumentException("'symbol' cannot be null or empty", nameof(symbol));
			}

			if (alias != null && alias == symbol)
			{
				return new ValueTask<IValue>(TrinketValueObject.Create(reader.ToRecordTrinket(fieldNames)));
			}

			return new ValueTask<IValue>(TrinketValueObject.Create(reader[fieldNames.IndexOf(symbol)]));
		}

		protected override bool HasVariableOnThisLevel(string symbol)
		{
			if (String.IsNullOrEmpty(symbol))
			{
				throw new ArgumentException("'symbol' cannot be null or empty", nameof(symbol));
			}

			if (alias != null)
			{
				return alias == symbol;
			}

			return fieldNames.Contains(symbol);
		}

		public override IFunctionLibrary CreateFunctionLibrary()
		{
			return _functions ?? (_functions = new RuntimeFunctions(this, TrinketLiteralAdapter.Instance));
		}

		protected override IMaybe<TypeValue> ResolveTypeOnThisLevel(string typeName)
		{
			// A row scope defines no types; type names are left to the parent scopes.
			return No<TypeValue>();
		}
	}
}
