/*
 * Base for variables whose value is a set of named members, backed either by a type looked up by
 * name or by an explicit member list. Members, subspaces and comparisons all go through the
 * contents object chosen at construction.
 */
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Engine.Model.Variables
{
    public abstract class ComplexVariable : WorkflowVariable
    {
        private readonly IComplexContents contents;

        protected ComplexVariable(string name, IComplexContents contents) : base(name)
        {
            this.contents = contents;
        }

        protected ComplexVariable(string name, ITypeSpace typeSpace, string typeName) :
            this(
                name,
                new DerivedComplexContents(typeSpace, typeName)
            )
        {

        }

        /// <summary>
        /// Members pass through Distinct keyed on Name before the contents are built.
        /// </summary>
        protected ComplexVariable(string name, IEnumerable<WorkflowVariable> members) :
            this(
                name,
                new DirectComplexContents(members.Distinct(v => v.Name))
            )
        {

        }

        /// <summary>
        /// Comparison looks only at the contents through AreComplexContentsEqual; the variable
        /// names play no part.
        /// </summary>
        public bool QuacksLike(ComplexVariable other) => AreComplexContentsEqual(ComplexContents, other.ComplexContents);
        public bool QuacksLike(IComplexContents other) => AreComplexContentsEqual(ComplexContents, other);

        public IComplexContents ComplexContents => contents;

        public IMemberMap Members => contents.Members;

        public IVariableSpace ToVariableSubspace() => new WorkflowVariableCollection(Members.Values);

        /// <summary>
        /// In the returned space, member variables shadow variables of outer that have the same
        /// name.
        /// </summary>
        public IVariableSpace ToVariableSubspace(IVariableSpace outer) => new ChainedVariableSpace(new WorkflowVariableCollection(Members.Values), outer);
    }
}
