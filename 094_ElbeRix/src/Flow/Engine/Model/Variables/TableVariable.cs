using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Scripting;
using ElbeRix.Flow.Engine.Scripting.Runtime;
using ElbeRix.Framework.Core.Expansion;

namespace ElbeRix.Flow.Engine.Model.Variables
{
    /// <summary>
    /// Represents a variable whose value is a table of rows. A table requires an <see cref="IComplexContents"/> object to describe its members
    /// which may be different after each execution, to support cases like querying the database where the list of selected columns may be different for each query.
    /// </summary>
    public class TableVariable : ComplexVariable
    {
        /// <summary>
        /// The contents describe the columns and may differ after each execution.
        /// </summary>
        public TableVariable(string name, IComplexContents contents)
            : base(name, contents)
        {
        }

        /// <summary>
        /// Each field name becomes a SimpleVariable column.
        /// </summary>
        public TableVariable(string name, IEnumerable<string> fieldNames)
            : this(name, fieldNames.Select(f => new SimpleVariable(f)).Cast<WorkflowVariable>())
        {
        }

        public TableVariable(string name, IEnumerable<WorkflowVariable> members)
            : base(name, members)
        {
        }

        /// <summary>
        /// These are the member variables' own names, not the dictionary keys; they match only
        /// while the two stay in step.
        /// </summary>
        public IEnumerable<string> FieldNames()
        {
            return Members.Values.Select(v => v.Name);
        }

        /// <summary>
        /// The clone shares the ComplexContents instance and keeps the reference count.
        /// </summary>
        public override WorkflowVariable CloneVariable()
        {
            var clone = new TableVariable(Name, ComplexContents);
            clone.ReferenceCount = ReferenceCount;
            return clone;
        }

        /// <summary>
        /// Same as ToRowVariable(null), so the row record is named "_".
        /// </summary>
        public RecordVariable ToRowVariable()
        {
            return ToRowVariable(null);
        }

        public RecordVariable ToRowVariable(string name)
        {
            // The row record reuses the table's member variables themselves rather than copies, so
            // a row has the same fields as its table.
            return new RecordVariable(name ?? "_", Members.Values);
        }

        /// <summary>
        /// Gets the type of this variable.
        /// </summary>
        public override VariableType Type { get { return VariableType.Table; } }

        /// <summary>
        /// Creates an empty (zero rows) trinket value that represents this table.
        /// </summary>
        internal override Trinket ToEmptyTrinket()
        {
            // The column names come from the member keys, and the table has no rows.
            return new TableTrinket(new MemoryTableTrinketDataProvider(Members.Keys, Enumerable.Empty<IEnumerable<Trinket>>()));
        }
    }
}
