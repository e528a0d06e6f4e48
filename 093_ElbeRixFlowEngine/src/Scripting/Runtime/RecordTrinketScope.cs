/*
 * Exposes the fields of one record as variables to expressions, answering lookups and existence
 * checks on this level from the record's keys. The parent scope is handed to the
 * ChainedExpressionScope base. The record adds no types, and its function library is built once
 * around this scope.
 */
using System;
using System.Threading.Tasks;
using ElbeRix.Framework.Util;
using ElbeRix.Flow.Engine.Runtime.Data;
using static ElbeRix.Framework.Util.Actually;

namespace ElbeRix.Flow.Engine.Scripting.Runtime
{
	internal class RecordTrinketScope : ChainedExpressionScope
	{
		private readonly RecordTrinket record;
		private readonly string alias;
		private RuntimeFunctions _functions;

		public RecordTrinketScope(RecordTrinket record, IExpressionScope parent)
				: base(parent)
		{
			// A null record is rejected here, so later lookups can index it without checking.
			this.record = record ?? throw new ArgumentNullException(nameof(record));
			this.alias = default;
		}

		public override bool IsRuntime { get { return true; } }

		protected override ValueTask<IValue> ResolveVariableOnThisLevel(string symbol)
		{
			// The lookup itself is synchronous, so its result is wrapped in an already completed
			// ValueTask.
			return new ValueTask<IValue>(ResolveVariableOnThisLevelSynchronously(symbol));
		}

		private IValue ResolveVariableOnThisLevelSynchronously(string symbol)
		{
			// Null or empty symbols throw here instead of reaching the record's indexer.
			if (String.IsNullOrEmpty(symbol))
			{
				throw new ArgumentException("'symbol' cannot be null or empty", nameof(symbol));
			}

			if (alias != default && alias == symbol)
			{
				return TrinketValueObject.Create(record);
			}

			return TrinketValueObject.Create(record[symbol]);
		}

		protected override bool HasVariableOnThisLevel(string symbol)
		{
			if (String.IsNullOrEmpty(symbol))
			{
				throw new ArgumentException("'symbol' cannot be null or empty", nameof(symbol));
			}

			if (alias != default && alias == symbol)
			{
				return true;
			}

			return record.ContainsKey(symbol);
		}

		public override IFunctionLibrary CreateFunctionLibrary()
		{
			return _functions ?? (_functions = new RuntimeFunctions(this, TrinketLiteralAdapter.Instance));
		}

		protected override IMaybe<TypeValue> ResolveTypeOnThisLevel(string typeName)
		{
			// A record defines no types on this level.
			return No<TypeValue>();
		}
	}
}
