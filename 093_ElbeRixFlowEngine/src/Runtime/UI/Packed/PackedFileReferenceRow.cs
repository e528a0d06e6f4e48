/*
 * Packed row of file references under one group text, with the references kept in a PackedList.
 */
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.UI.Packed
{
    public class PackedFileReferenceRow : PackingContainer
    {
        public PackedString GroupText
        {
            get;
            set;
        }

        public PackedList FileReferences
        {
            get;
            set;
        }
    }
}
