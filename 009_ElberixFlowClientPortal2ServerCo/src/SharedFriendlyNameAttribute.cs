/*
 * A settable display name attached to whatever it decorates, with no AttributeUsage restricting
 * targets.
 */
using System;

namespace Elberix.Flow.Client.Portal2.Server.Communication
{
    public class SharedFriendlyNameAttribute : Attribute
    {
        public SharedFriendlyNameAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; set; }
    }
}
