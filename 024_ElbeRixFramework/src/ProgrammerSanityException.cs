/*
 * Exception for states the code should never reach. MissingMapping builds one that names the item
 * for which no mapping was found.
 */
using System;

namespace ElbeRix.Framework
{
    public class ProgrammerSanityException : Exception
    {
        public ProgrammerSanityException(string message) : base(message)
        {
        }

        public static ProgrammerSanityException MissingMapping(string missingMappingItem)
        {
            return new ProgrammerSanityException($"Missing mapping for '{missingMappingItem}'. Possible usage of unconverted elements from previous Flow versions. ");
        }
    }
}
