/*
 * Exposes the fields of a single record as script variables, with an optional alias that names the
 * whole record. The parent scope is handed to the chained base class.
 */
using ElbeRix.Workflow.Scripting.Designtime;
using ElbeRix.Workflow.Scripting.Runtime;
using ElbeRix.Connector.Data;
using System;
using System.Collections.Generic;

namespace ElbeRix.Workflow.Scripting.Runtime
{
    internal class RecordTrinketScope : ChainedExpressionScope
    {
        private RecordTrinket record;
        private List<string> fieldOrder;
        private string alias;

        public RecordTrinketScope(RecordTrinket record, IExpressionScope parent, string alias = null)
            : base(parent)
        {
            if (record == null)
                throw new ArgumentNullException("record");

            this.record = record;
            this.alias = alias;
        }

        protected override IValue ResolveVariableOnThisLevel(string symbol)
        {
            if (String.IsNullOrEmpty(symbol))
                throw new ArgumentException("'symbol' cannot be null or empty", "symbol");

            // The alias is checked first, so if a field shares the alias's name, the whole record
            // wins: with alias "row" and a field "row", resolving "row" returns the record.
            if (this.alias != null && this.alias == symbol)
            {
                return new TrinketValueObject(this.record);
            }

            return new TrinketValueObject(this.record[symbol]);
        }

        protected override bool HasVariableOnThisLevel(string symbol)
        {
            if (String.IsNullOrEmpty(symbol))
                throw new ArgumentException("'symbol' cannot be null or empty", "symbol");

            if (this.alias != null && this.alias == symbol)
            {
                return true;
            }

            return this.record.ContainsKey(symbol);
        }
    }
}
