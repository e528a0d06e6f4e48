/*
 * Attribute that attaches one name string, stored as given, to the element it decorates.
 */
using System;

namespace ElbeRix.Flow.Communication.DC
{
    public class SharedFriendlyNameAttribute : Attribute
    {
        public SharedFriendlyNameAttribute (string name)
        {
            Name = name;
        }

        public string Name { get; set; }
    }
}
