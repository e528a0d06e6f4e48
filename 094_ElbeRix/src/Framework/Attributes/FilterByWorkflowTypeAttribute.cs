/*
 * Attribute carrying a workflow type name, set once by the constructor and read-only afterward.
 */
using System;

namespace ElbeRix.Framework.Attributes
{
    public class FilterByWorkflowTypeAttribute : Attribute
    {
        public string TypeName { get; private set; }
        public FilterByWorkflowTypeAttribute(string type)
        {
            TypeName = type;
        }
    }
}
