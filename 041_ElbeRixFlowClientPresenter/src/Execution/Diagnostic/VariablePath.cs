/*
 * Stores a variable's location as a chain of parent links and flattens it into root-first parts or
 * a dotted prefix string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace ElbeRix.Flow.Client.Presenter.Execution.Diagnostic;

public record VariablePath(
    string Name,
    VariablePath? Parent
)
{
    public IEnumerable<string> Parts()
    {
        if (Parent is not null)
            return Parent.Parts().Append(Name);

        return [ Name ];
    }

    public string GetPathAsString()
    {
        if (Parent is null)
            return string.Empty;

        // Builds the parent's path, not Name: for a→b→c it gives "a.b.", and "a.b" when Name is
        // "[0]".
        var sb = new StringBuilder();
        var parts = Parent.Parts().ToList();
        sb.Append(parts[0]);

        foreach (var part in parts.Skip(1))
        {
            if (!part.StartsWith('['))
                sb.Append('.');

            sb.Append(part);
        }

        if (!Name.StartsWith('['))
            sb.Append('.');

        return sb.ToString();
    }
}
