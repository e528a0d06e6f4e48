using Engine.Scripting2.Parsing;
using static Engine.Scripting2.Typing.TypeRelations;

namespace Engine.Scripting2.Typing.Tooling;

public enum AutoCompleteAction
{
    /// <summary>
    /// Insert the name at the cursor.
    /// </summary>
    Insert,

    /// <summary>
    /// Replace the part of the name already typed before the cursor.
    /// </summary>
    Replace
}

/// <summary>
/// One suggestion: a module, a type, a value or a record field.
/// </summary>
public sealed class AutoCompleteItem
{
    private readonly Kind _kind;
    private readonly Tau _type;

    private AutoCompleteItem(string name, AutoCompleteAction action, Kind kind, Tau type)
    {
        Name = name;
        Action = action;
        _kind = kind;
        _type = type;
    }

    public string Name { get; }

    public AutoCompleteAction Action { get; }

    public bool IsModule() => _kind == Kind.Module;

    public bool IsType() => _kind == Kind.Type;

    public bool IsValue(out Tau type)
    {
        type = _kind == Kind.Value ? _type : null;
        return _kind == Kind.Value;
    }

    public bool IsField() => _kind == Kind.Field;

    internal enum Kind
    {
        Module,
        Type,
        Value,
        Field
    }

    internal static AutoCompleteItem Create(string name, AutoCompleteAction action, Kind kind, Tau type = null) => new(name, action, kind, type);
}

/// <summary>
/// Suggests names for the cursor position in a script.
/// </summary>
public static class AutoComplete
{
    /// <summary>
    /// After <c>target.</c> the members of the target module or record are suggested, otherwise
    /// the variables and modules the script was checked with. Only names starting with the part
    /// typed before the cursor are given, ignoring case.
    /// </summary>
    public static IEnumerable<AutoCompleteItem> GetItems(FlowExpression expression, ExpressionTypeResult result, string script, int offset)
    {
        script ??= expression.Source;
        offset = Math.Clamp(offset, 0, script.Length);
        var start = offset;
        while (start > 0 && Tokenizer.IsIdentifierPart(script[start - 1]))
            start--;
        var prefix = script[start..offset];
        var action = prefix.Length > 0 ? AutoCompleteAction.Replace : AutoCompleteAction.Insert;

        var candidates = start > 0 && script[start - 1] == '.'
            ? MembersOf(script[TargetStart(script, start - 1)..(start - 1)], result, action)
            : result.Types.KnownNames().Select(n => AutoCompleteItem.Create(n, action, AutoCompleteItem.Kind.Value, result.Types.Get(n).Select(s => s.Type).Otherwise(Tau.Unknown)))
                .Concat(result.Modules.KnownNames().Select(n => AutoCompleteItem.Create(n, action, AutoCompleteItem.Kind.Module)));

        return candidates.Where(c => c.Name.StartsWith(prefix, StringComparison.OrdinalIgnoreCase)).ToList();
    }

    private static IEnumerable<AutoCompleteItem> MembersOf(string targetText, ExpressionTypeResult result, AutoCompleteAction action)
    {
        var target = ExpressionParser.Instance.ParseExpression(targetText);
        if (target.ParseErrors.Count > 0)
            return [];

        var checker = new Checker(result.Types, result.Modules, BuiltInTypes.Instance, []);
        if (checker.ResolveModule(target.Root).TryGetValue(out var module))
        {
            return module.Modules.KnownNames().Select(n => AutoCompleteItem.Create(n, action, AutoCompleteItem.Kind.Module))
                .Concat(module.Types.KnownNames().Select(n => AutoCompleteItem.Create(n, action, AutoCompleteItem.Kind.Type)))
                .Concat(module.Values.KnownNames().Select(n => AutoCompleteItem.Create(n, action, AutoCompleteItem.Kind.Value,
                    module.Values.Get(n).Select(s => s.Type).Otherwise(Tau.Unknown))));
        }

        var type = Widen(checker.Check(target.Root));
        if (type is Tau.NullableTau nullable)
            type = Widen(nullable.Inner);
        return type is Tau.RecordTau record
            ? record.Members.Keys.Select(n => AutoCompleteItem.Create(n, action, AutoCompleteItem.Kind.Field))
            : [];
    }

    /// <summary>
    /// Where the member path ending at the dot begins: names, dots and bracketed parts, walked back
    /// from the dot.
    /// </summary>
    private static int TargetStart(string script, int dot)
    {
        var i = dot;
        var depth = 0;
        while (i > 0)
        {
            var c = script[i - 1];
            if (c is ')' or ']')
                depth++;
            else if (c is '(' or '[')
            {
                if (depth == 0)
                    break;
                depth--;
            }
            else if (depth == 0 && !Tokenizer.IsIdentifierPart(c) && c != '.')
                break;

            i--;
        }

        return i;
    }
}
