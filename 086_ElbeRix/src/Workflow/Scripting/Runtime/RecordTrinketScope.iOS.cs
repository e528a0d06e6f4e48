/*
 * Exposes one record to script expressions as a single scope level, with the parent scope handed
 * to the ChainedExpressionScope base. A name equal to the optional alias resolves to the whole
 * record as a value, and any other name resolves to the record's entry under that name.
 */
using System;
using ElbeRix.Connector.Data;

namespace ElbeRix.Workflow.Scripting.Runtime
{
	/// <summary>
	/// An expression scope the resolves a scalar variable name in the format
	/// of "Fields.[FieldName]" into its scalar value
	/// </summary>
	internal class RecordTrinketScope : ChainedExpressionScope
	{
		private RecordTrinket record;
		private System.Collections.Generic.List<string> fieldOrder;
		private string alias;

		public RecordTrinketScope(RecordTrinket record, IExpressionScope parent, string alias = null)
			: base(parent)
		{
			// Both lookups dereference the record, so a null one is rejected at construction.
			if (record == null)
				throw new ArgumentNullException("record");

			this.record = record;
			this.alias = alias;
		}
	
		protected override IValue ResolveVariableOnThisLevel(string symbol)
		{
			if (String.IsNullOrEmpty(symbol))
				throw new ArgumentException("'symbol' cannot be null or empty", "symbol");

			// The alias is tested before the fields, so an alias that equals a field name returns
			// the whole record instead of that field.
			if (alias != null && alias == symbol)
				return new TrinketValueObject(record);

			return new TrinketValueObject(record[symbol]);
		}

		protected override bool HasVariableOnThisLevel(string symbol)
		{
			if (String.IsNullOrEmpty(symbol))
				throw new ArgumentException("'symbol' cannot be null or empty", "symbol");

			if (alias != null && alias == symbol)
				return true;

			return record.ContainsKey(symbol);
		}
	}
}
