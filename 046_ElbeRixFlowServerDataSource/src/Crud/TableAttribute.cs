/*
 * Marks a class with a table name, read through Name; it can only be applied to classes.
 */
using System;

namespace ElbeRix.Flow.Server.DataSource.Crud
{
    [AttributeUsage(AttributeTargets.Class)]
    public class TableAttribute : Attribute
    {
        public TableAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }
}
