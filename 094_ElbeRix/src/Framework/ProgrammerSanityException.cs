/*
 * Exception for internal mapping gaps. MissingMapping builds a fixed message around the name of
 * the missing item.
 */
using System;

namespace ElbeRix.Framework
{
    public class ProgrammerSanityException : Exception
    {
        public ProgrammerSanityException(string message)
            : base(message)
        {
        }

        public static ProgrammerSanityException MissingMapping(string missingMappingItem)
        {
            // An input of "Foo" gives "Missing mapping for 'Foo'. " followed by the rest of the
            // text. A null input leaves the quotes empty.
            return new ProgrammerSanityException("Missing mapping for '" + missingMappingItem + "'. Possible usage of unconverted elements from previous Flow versions. ");
        }
    }
}
