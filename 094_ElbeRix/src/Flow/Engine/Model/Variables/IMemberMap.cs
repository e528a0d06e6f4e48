/*
 * Dictionary-like view that maps member names to workflow variables and offers no way to add
 * entries. Enumerating it yields key-value pairs.
 */
using System.Collections.Generic;

namespace ElbeRix.Flow.Engine.Model.Variables
{
    public interface IMemberMap : IEnumerable<KeyValuePair<string, WorkflowVariable>>
    {
        WorkflowVariable this[string key] { get; }
        IEnumerable<string> Keys { get; }
        IEnumerable<WorkflowVariable> Values { get; }
        bool ContainsKey(string key);
        int Count { get; }
    }
}
