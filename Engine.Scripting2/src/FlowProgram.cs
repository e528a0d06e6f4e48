using Engine.Scripting2.Parsing;
using Engine.Scripting2.Syntax;

namespace Engine.Scripting2;

/// <summary>
/// The source of a module program, parsed on first use. Using a program whose text does not
/// parse throws a <see cref="ParseException"/>.
/// </summary>
public sealed class FlowProgram
{
    private readonly Lazy<IReadOnlyList<Declaration>> _members;

    internal FlowProgram(string source, Func<string, IReadOnlyList<Declaration>> parse)
    {
        Source = source;
        _members = new Lazy<IReadOnlyList<Declaration>>(() => parse(source));
    }

    public string Source { get; }

    internal IReadOnlyList<Declaration> Members => _members.Value;
}
