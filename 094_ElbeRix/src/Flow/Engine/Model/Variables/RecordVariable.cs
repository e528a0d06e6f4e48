using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Scripting;
using ElbeRix.Flow.Engine.Scripting.Compilation;
using ElbeRix.Flow.Engine.Scripting.Runtime;
using ElbeRix.Framework.Core.Expansion;

namespace ElbeRix.Flow.Engine.Model.Variables
{
    /// <summary>
    /// Represents a simple variable that is composed of multiple, named fields. A record variable requires an <see cref="IComplexContents"/> object to describe its members
    /// which may be different after each execution, to support cases like querying the database where the list of selected columns may be different for each query.
    /// </summary>
    /// <remarks>Workflow has special record variable types such as file records and tuple records etc.</remarks>
    public class RecordVariable : ComplexVariable
    {
        /// <summary>
        /// Gets a string value that can be used for the field name of the data in a file record.
        /// </summary>
        public static string FileRecordDataMember { get { return "data"; } }

        /// <summary>
        /// Gets a string value that can be used for the field name of the filename in a file record.
        /// </summary>
        public static string FileRecordFilenameMember { get { return "filename"; } }

        /// <summary>
        /// Gets fields exported by a file record.
        /// </summary>
        public static IEnumerable<string> FileRecordFields
        {
            // Built as a new array on each read, so callers can't alter the shared field list; the
            // order is data, then filename.
            get { return new[] { FileRecordDataMember, FileRecordFilenameMember}; }
        }

        /// <summary>
        /// Field name under which a seed record holds its table of seeds.
        /// </summary>
        public static string SeedRecordTableMember { get { return "seeds"; } }

        public RecordVariable(string name, IComplexContents contents)
            : base(name, contents)
        {
        }

        public RecordVariable(string name, string typeName, ITypeSpace typeSpace)
            : base(name, typeSpace, typeName)
        {
        }

        /// <summary>
        /// Each field name becomes an untyped SimpleVariable member, so records built this way have
        /// only scalar fields and no default values.
        /// </summary>
        public RecordVariable(string name, IEnumerable<string> fieldNames)
            : this(name, fieldNames.Select(f => new SimpleVariable(f)).Cast<WorkflowVariable>())
        {
        }

        public RecordVariable(string name, IEnumerable<WorkflowVariable> members)
            : base(name, members)
        {
        }

        /// <summary>
        /// The clone shares the same ComplexContents instance rather than a copy, and it keeps the
        /// reference count.
        /// </summary>
        public override WorkflowVariable CloneVariable()
        {
            var clone = new RecordVariable(Name, ComplexContents);
            clone.ReferenceCount = ReferenceCount;
            return clone;
        }

        /// <summary>
        /// Gets the type of this variable.
        /// </summary>
        public override VariableType Type { get { return VariableType.Record; } }

        /// <summary>
        /// Gets a <see cref="RecordVariable"/> that represents a file record and can be used with the "consume" statement.
        /// A file record is a special type that has two members: data and filename.
        /// </summary>
        public static RecordVariable FileRecord(string name)
        {
            // The fields come from FileRecordFields, so renaming either member constant changes
            // the shape of every file record.
            return new RecordVariable(name, FileRecordFields);
        }

        /// <summary>
        /// Gets a <see cref="RecordVariable"/> that represents a file record with the name "_"
        /// </summary>
        public static RecordVariable FileRecord()
        {
            // "_" is the name used when a file record has no name of its own.
            return FileRecord("_");
        }
        /// <summary>
        /// Creates an empty <see cref="RecordTrinket"/> value that represents this variable.
        /// </summary>
        internal override Trinket ToEmptyTrinket()
        {
            // With no scope, default values are never evaluated, and fields without a nested
            // record start as plain empty trinkets.
            return ToEmptyTrinket(null);
        }

        /// <summary>
        /// Creates an empty <see cref="RecordTrinket"/> value that represents this variable. For any fields of this record that have default values, if 
        /// a scope is supplied default values are executed in the supplied scope and added to the trinkets otherwise the trinkets are created with null values.
        /// </summary>
        /// <param name="scopeOrNull">The scope in which to evaluate default values. Can be null to prevent executing default values.</param>
        internal Trinket ToEmptyTrinket(IExpressionScope scopeOrNull)
        {
            //we have to create a basic trinket containing nulls for each member
            //then we have to go over the members and their default values (if a scope is available) and replace them in the trinket

            var trinketMembers = Members.ToDictionary(p => p.Key, p => p.Value.IsRecord() ? p.Value.AsRecord().ToEmptyTrinket(scopeOrNull) : p.Value.ToEmptyTrinket());
            // The scope is passed down to nested records in the step above, so their defaults are
            // applied at every level, not only the top one.
            if (scopeOrNull != null)
            {
                var literalAdapter = new TrinketLiteralAdapter();
                foreach (var memberName in Members.Keys)
                {
                    // Default values overwrite the empty trinkets built above; each one is
                    // evaluated in a field scope built from this record's contents and the
                    // caller's scope.
                    if (ComplexContents.HasDefaultValue(memberName))
                        trinketMembers[memberName] = ComplexContents.GetDefaultValue(memberName, RecordLiteralNode.CreateFieldScope(memberName,ComplexContents, scopeOrNull, literalAdapter), literalAdapter).AsTrinket().Trinket;
                }
            }
            // The dictionary has one key per member, whether or not that member has a default
            // value.
            var trinket = new RecordTrinket(trinketMembers);
            return trinket;
        }
    }
}
