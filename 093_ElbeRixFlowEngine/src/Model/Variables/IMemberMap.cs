/*
 * Enumerable map from member name to WorkflowVariable, with get-only key and value views and a
 * count. TryGet lets one call both test for and fetch a member.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Engine.Model.Variables
{
    public interface IMemberMap : IEnumerable<KeyValuePair<String,WorkflowVariable>>
    {
        WorkflowVariable this[String key] { get; }
        IEnumerable<String> Keys { get; }
        IEnumerable<WorkflowVariable> Values { get; }
        Boolean ContainsKey(string key);
        int Count { get; }
        bool TryGet(String key, out WorkflowVariable variable);
    }
}
