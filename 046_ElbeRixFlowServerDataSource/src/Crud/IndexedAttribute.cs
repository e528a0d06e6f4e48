using System;

namespace ElbeRix.Flow.Server.DataSource.Crud
{
    /// <summary>
    /// Marks a property whose column gets an index.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class IndexedAttribute : Attribute
    {
    }
}
