/*
 * Attribute carrying a single flag that marks the decorated element as multiline or not.
 */
using System;

namespace ElbeRix.Flow.Communication.DC
{
    public class SharedMultilineAttribute : Attribute
    {
        public SharedMultilineAttribute(bool multiline)
        {
            Multiline = multiline;
        }

        public bool Multiline { get; set; }
    }
}
