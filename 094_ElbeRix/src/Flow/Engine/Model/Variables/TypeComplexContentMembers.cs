using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Engine.Runtime.Data;

namespace ElbeRix.Flow.Engine.Model.Variables
{
    /// <summary>
    /// Provides an <see cref="IMemberMap"/> implementation based on a <see cref="TypeComplexContents"/> instance.
    /// </summary>
    /// <remarks>
    /// Using the <see cref="TypeComplexContents"/> as a base is a bit of a hack since it gives access to the underlying variables
    /// while the intention is to provide a non-intrusive view to the object so instances cannot be modified. However, the properties accessed in this
    /// class are all read-only so it should not be possible to modify the underlying variables.
    /// </remarks>
    internal class TypeComplexContentMembers : IMemberMap
    {
        /// <summary>
        /// Read through on every call, so later changes to the type's parts show up in this view.
        /// </summary>
        private TypeComplexContents _type;

        public TypeComplexContentMembers(TypeComplexContents type)
        {
            _type = type;
        }

        public WorkflowVariable this[string key]
        {
            get
            {
                // Throws KeyNotFoundException for an unknown key, as a Dictionary indexer does.
                return _type.Parts[key].Variable;
            }
        }

        public IEnumerable<string> Keys
        {
            get
            {
                // The order follows the parts dictionary, as it does for Values and enumeration.
                return _type.Parts.Keys;
            }
        }

        public IEnumerable<WorkflowVariable> Values
        {
            get
            {
                return _type.Parts.Values.Select(v => v.Variable);
            }
        }

        public int Count
        {
            get
            {
                return _type.Parts.Count;
            }
        }

        public bool ContainsKey(string key)
        {
            return _type.Parts.ContainsKey(key);
        }

        private IEnumerator<KeyValuePair<string, WorkflowVariable>> GetEnumeratorImpl()
        {
            // Each part is projected to its variable; default value evaluators are left out.
            return _type.Parts.Select(p => new KeyValuePair<string, WorkflowVariable>(p.Key, p.Value.Variable)).GetEnumerator();
        }

        public IEnumerator<KeyValuePair<string, WorkflowVariable>> GetEnumerator()
        {
            return GetEnumeratorImpl();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumeratorImpl();
        }
    }
}
