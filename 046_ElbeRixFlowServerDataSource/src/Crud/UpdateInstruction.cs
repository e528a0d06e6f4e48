/*
 * Holds an ordered, unchangeable list of field setters for an update. WithSetter returns a new
 * instruction with one more setter at the end, so Empty and any earlier instance stay as they
 * were.
 */
using ElbeRix.Flow.Server.DataSource.Util;
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Flow.Server.DataSource.Crud
{
    public class UpdateInstruction
    {
        /// <summary>
        /// Shared starting point for every update chain; no method changes it.
        /// </summary>
        public static UpdateInstruction Empty { get; } = new UpdateInstruction(Enumerable.Empty<NamedFieldValue>());

        private readonly List<NamedFieldValue> _setters;

        private UpdateInstruction(IEnumerable<NamedFieldValue> setters)
        {
            _setters = setters.ToList();
        }

        public IEnumerable<NamedFieldValue> Setters => _setters;

        /// <summary>
        /// Duplicates are not checked, so setting the same field twice keeps both setters in order.
        /// </summary>
        public UpdateInstruction WithSetter(string field, FieldValue value)
        {
            return new UpdateInstruction(_setters.ConcatOne(new NamedFieldValue(field, value)));
        }
    }
}
