using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Flow.Server.DataSource.Crud
{
    /// <summary>
    /// The values of a set membership filter; they are copied at once, so a lazy source is read
    /// only once.
    /// </summary>
    public class FieldValueCollection : IEnumerable<FieldValue>
    {
        private readonly List<FieldValue> _values;

        public FieldValueCollection(IEnumerable<FieldValue> values)
        {
            _values = values.ToList();
        }

        public IEnumerator<FieldValue> GetEnumerator()
        {
            return _values.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
