using System;

namespace ElbeRix.Flow.Server.DataSource.Crud
{
    /// <summary>
    /// Marks a property as (part of) the primary key of its table.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class PrimaryKeyAttribute : Attribute
    {
    }
}
