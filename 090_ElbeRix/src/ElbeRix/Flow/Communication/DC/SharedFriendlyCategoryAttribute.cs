/*
 * Attribute that attaches one caller-supplied category name, stored unchanged, to the element it
 * decorates.
 */
using System;

namespace ElbeRix.Flow.Communication.DC
{
    public class SharedFriendlyCategoryAttribute : Attribute
    {
        public SharedFriendlyCategoryAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; set; }
    }
}
