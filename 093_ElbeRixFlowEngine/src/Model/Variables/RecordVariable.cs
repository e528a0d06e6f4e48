/*
 * Models a record-typed workflow variable, a named set of member variables held in complex
 * contents, and builds an empty runtime record value for it. The empty value first maps each
 * member to its own empty value, recursing into nested records with the same scope. When a scope
 * is given, members whose contents declare a default are then evaluated in a per-field child scope
 * and overwrite their empty entry. Static helpers build a file record preset with data and
 * filename members.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Scripting;
using ElbeRix.Flow.Engine.Scripting.Compilation.Nodes;
using ElbeRix.Flow.Engine.Scripting.Runtime;
using ElbeRix.Framework.Extensions;

namespace ElbeRix.Flow.Engine.Model.Variables
{
	public class RecordVariable : ComplexVariable
	{
		public RecordVariable (string name, IComplexContents contents)
			: base (name, contents)
		{
		}

		public RecordVariable (string name, string typeName, ITypeSpace typeSpace)
			: base (name, typeSpace, typeName)
		{
		}

		/// <summary>
		/// Each field name becomes a SimpleVariable with no type given, e.g. names a and b give two
		/// simple members a and b.
		/// </summary>
		public RecordVariable (string name, IEnumerable<string> fieldNames)
			: this (name, fieldNames.Select (f => new SimpleVariable (f)).Cast<WorkflowVariable> ())
		{
		}

		public RecordVariable (string name, IEnumerable<WorkflowVariable> members)
			: base (name, members)
		{
		}

		public override T Accept<T> (IWorkflowVariableVisitor<T> visitor)
		{
			return visitor.VisitRecord (ComplexContents, Nullable);
		}

		/// <summary>
		/// Passes the same ComplexContents object to the new record and carries over reference
		/// count, nullability, type name and module.
		/// </summary>
		public override WorkflowVariable CloneVariable ()
		{
			var copy = new RecordVariable (Name, ComplexContents) {
				ReferenceCount = ReferenceCount,
				Nullable = Nullable,
				TypeName = TypeName,
				Module = Module
			};

			return copy;
		}

		public override WorkflowVariable.VariableType Type => WorkflowVariable.VariableType.Record;

		public static string FileRecordDataMember => "data";
		public static string FileRecordFilenameMember => "filename";
        public static string SeedRecordTableMember => "seeds";

        public static IEnumerable<string> FileRecordFields => new [] { FileRecordDataMember, FileRecordFilenameMember };

		public static RecordVariable FileRecord (string name)
		{
			return new RecordVariable (name, new[] { FileRecordDataMember, FileRecordFilenameMember });
		}

		/// <summary>
		/// Uses "_" as the name, the same placeholder TableVariable.ToRowVariable and TupleVariable
		/// use for unnamed variables.
		/// </summary>
		public static RecordVariable FileRecord ()
		{
			return FileRecord ("_");
		}

		/// <summary>
		/// No scope is passed, so no default is evaluated and every member gets a plain empty
		/// value.
		/// </summary>
		internal override ValueTask<Trinket> ToEmptyTrinket ()
		{
			return this.ToEmptyTrinket(null);
		}

		internal async ValueTask<Trinket> ToEmptyTrinket (IExpressionScope scopeOrNull)
		{
			// Nested records recurse with the caller's scope so their own defaults apply too;
			// other member kinds use their parameterless empty value.
			var dict = await Members.ToDictionaryAsyncValue(p => p.Key,
				p => p.Value.IsRecord() ? p.Value.AsRecord().ToEmptyTrinket(scopeOrNull) : p.Value.ToEmptyTrinket());

			if (scopeOrNull != null)
			{
				// Replace some with default overrides.
				var adapter = TrinketLiteralAdapter.Instance;

				// Runs after the first pass, so a default replaces the empty value already stored
				// in dict for that member.
				foreach (var member in Members.Keys)
				{
					if (this.ComplexContents.HasDefaultValue(member))
					{
						// Evaluate in a child scope.
						var value = await this.ComplexContents.GetDefaultValue(member,
							RecordLiteralNode.CreateFieldScope(member, this.ComplexContents, scopeOrNull, adapter),
							adapter);

						dict[member] = value.AsTrinket().Trinket;
					}
				}
			}

			return new RecordTrinket(dict);
		}
	}
}
