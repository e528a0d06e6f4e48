/*
 * Models a table-typed workflow variable whose columns are the member variables in its complex
 * contents. It can derive a record variable describing one row from those same members. Its empty
 * runtime value is an in-memory table with the member keys as columns and no rows. Create awaits
 * an asynchronous stream of members before building the contents, for callers whose column list
 * arrives asynchronously.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Runtime.Data;

namespace ElbeRix.Flow.Engine.Model.Variables
{
    public class TableVariable : ComplexVariable
	{
		public TableVariable (string name, IComplexContents contents)
			: base (name, contents)
		{
		}

		public TableVariable (string name, IEnumerable<string> fieldNames)
			: this (name, fieldNames.Select (f => new SimpleVariable (f)).Cast<WorkflowVariable> ())
		{
		}

		public TableVariable (string name, IEnumerable<WorkflowVariable> members)
			: base (name, members)
		{
		}

		public static async ValueTask<TableVariable> Create(string name, IAsyncEnumerable<WorkflowVariable> members)
		{
			return new TableVariable(name, await DirectComplexContents.Create(members));
		}

		/// <summary>
		/// Gets the names of all table fields.
		/// </summary>
		public IEnumerable<string> FieldNames ()
		{
			// Reads the Name of each member variable rather than the member map's keys.
			return Members.Values.Select (v => v.Name);
		}

		public override T Accept<T> (IWorkflowVariableVisitor<T> visitor)
		{
			return visitor.VisitTable (ComplexContents, Nullable);
		}

		public override WorkflowVariable CloneVariable ()
		{
			// Shares the same ComplexContents object with the new table and carries over reference
			// count, nullability, type name and module.
			var copy = new TableVariable (Name, ComplexContents) {
				ReferenceCount = ReferenceCount,
				Nullable = Nullable,
				TypeName = TypeName,
				Module = Module
			};

			return copy;
		}

		/// <summary>
		/// Creates a new <see cref="RecordVariable"/> that mirrors this table variables members but not its rows.
		/// </summary>
		/// <returns>The row variable.</returns>
		/// <param name="name">Name.</param>
		public RecordVariable ToRowVariable (string name = null)
		{
			// Hands over the same member variable objects, e.g. a table with columns a and b
			// yields a record named "_" with members a and b when no name is given.
			return new RecordVariable (name ?? "_", Members.Values);
		}

        public override VariableType Type => VariableType.Table;

        internal override ValueTask<Trinket> ToEmptyTrinket ()
		{
			// Columns follow Members.Keys in map order and the row sequence is empty, so the table
			// has zero rows.
			return new ValueTask<Trinket>(new TableTrinket (new MemoryTableTrinketDataProvider(Members.Keys, Enumerable.Empty<IEnumerable<Trinket>>())));
		}
	}
}
