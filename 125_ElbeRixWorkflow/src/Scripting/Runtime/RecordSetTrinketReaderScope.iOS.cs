/*
 * Exposes the current row of a record-set reader as one scope level. The contract's field names
 * are copied once into fieldOrder, and a field name resolves to the reader's trinket at the same
 * position, so the reader's Trinkets must follow the contract's field order.
 */
using System;
using ElbeRix.Connector.Contracts;
using System.Linq;
using System.Collections.Generic;
using ElbeRix.Connector.Data;

namespace ElbeRix.Workflow.Scripting.Runtime
{
	/// <summary>
	/// An expression scope the resolves a scalar variable name in the format
	/// of "Fields.[FieldName]" into its scalar value
	/// </summary>
	internal class RecordSetTrinketReaderScope : ChainedExpressionScope
	{
		private IRecordTrinketReader reader;
		private List<string> fieldOrder;
		private string alias;
		private RecordSetContract contract;

		public RecordSetTrinketReaderScope(RecordSetContract contract, IRecordTrinketReader reader, IExpressionScope parent, string alias = null)
			: base(parent)
		{
			if (reader == null)
				throw new ArgumentNullException("reader");

			if (contract == null)
				throw new ArgumentNullException("contract");

			this.reader = reader;
			this.contract = contract;
			// The list is taken once here, and both lookups use it.
			fieldOrder = contract.FieldNames.ToList();
			this.alias = alias;
		}

		protected override IValue ResolveVariableOnThisLevel(string symbol)
		{
			if (string.IsNullOrEmpty(symbol))
				throw new ArgumentException("'symbol' cannot be null or empty", "symbol");

			// The alias wins over a field of the same name and yields the whole row, built from
			// the reader and the contract.
			if (alias != null && symbol == alias)
				return new TrinketValueObject(reader.ToRecordTrinket(contract));

			// For example, with fields [Id, Name, Qty], "Name" has index 1, so the second trinket
			// is returned. An unknown name gives -1, which ElementAt rejects with
			// ArgumentOutOfRangeException.
			return new TrinketValueObject(reader.Trinkets.ElementAt(fieldOrder.IndexOf(symbol)));
		}

		protected override bool HasVariableOnThisLevel(string symbol)
		{
			if (string.IsNullOrEmpty(symbol))
				throw new ArgumentException("'symbol' cannot be null or empty", "symbol");

			if (alias != null && symbol == alias)
				return true;

			// Membership is checked against the contract's names, not against the reader.
			return fieldOrder.Contains(symbol);
		}
	}
}
