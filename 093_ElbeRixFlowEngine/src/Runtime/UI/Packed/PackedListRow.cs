/*
 * Packed list row with large and small text, a style key and group text. The selectable and
 * non-selectable rows build on it.
 */
using System;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.UI.Packed
{
    public class PackedListRow : PackingContainer
    {
        public PackedString LargeText
        {
            get;
            set;
        }

        public PackedString SmallText
        {
            get;
            set;
        }

        public PackedString StyleKey
        {
            get;
            set;
        }

        public PackedString GroupText
        {
            get;
            set;
        }

        /// <summary>
        /// Index is stored as a string, not a number.
        /// </summary>
        public PackedString Index
        {
            get;
            set;
        }
    }
}
