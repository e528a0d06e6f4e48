/*
 * Type-checks parsed expressions against a scope of value symbols, a scope of modules and a
 * universe of built-in type names. Errors go into a list the caller passes in and owns. Check
 * dispatches on the node kind, checks sub-expressions, and hands member, call and binary nodes to
 * helpers. Fail records an error and yields unknown. Operands that IsDynamic accepts are returned
 * as they are, without further errors.
 */
using Engine.Scripting2.Syntax;
using static Engine.Scripting2.Typing.TypeRelations;

namespace Engine.Scripting2.Typing;

/// <summary>
/// Works out the type of each expression node and reports what cannot work at run time. After an
/// error a node reads as unknown, so one mistake is reported once.
/// </summary>
internal sealed class Checker(IEnvironment<Symbol> types, IEnvironment<IModule<Symbol>> modules,
    IEnvironment<TypeConstructor> universe, List<Located<TypeError>> errors)
{
    public IEnvironment<Symbol> Types => types;

    public IEnvironment<IModule<Symbol>> Modules => modules;

    public List<Located<TypeError>> Errors => errors;

    /// <summary>
    /// Type names resolve against the universe and against the modules seen as type containers.
    /// Resolution errors land in the same list.
    /// </summary>
    public Tau Resolve(TypeSyntax syntax) => TypeResolution.Resolve(syntax, universe, modules.Select(m => (ITypeContainer)m), errors);

    /// <summary>
    /// The module a name or member path stands for, when it is not hidden by a value.
    /// </summary>
    public Maybe<IModule<Symbol>> ResolveModule(Expr expr) => expr switch
    {
        NameExpr name when !types.Get(name.Name).IsSome => modules.Get(name.Name),
        MemberExpr member when ResolveModule(member.Target).TryGetValue(out var parent) && !parent.Values.Get(member.Member).IsSome
            => parent.Modules.Get(member.Member),
        _ => Maybe.None
    };

    public Tau Check(Expr expr)
    {
        switch (expr)
        {
            case NumberExpr:
                return Tau.Number;
            case TextExpr text:
                return Tau.TextLiteral(text.Value);
            case BooleanExpr boolean:
                return Tau.BooleanLiteral(boolean.Value);
            case NullExpr:
                return Tau.Null;
            case NameExpr name:
                // A value binding wins over a module of the same name. The module lookup only
                // chooses between the two error messages.
                if (types.Get(name.Name).TryGetValue(out var symbol))
                    return symbol.Type;
                return Fail(modules.Get(name.Name).IsSome ? $"'{name.Name}' is a module, not a value" : $"Unknown name '{name.Name}'", expr);
            case MemberExpr member:
                return CheckMember(member);
            case CallExpr call:
                return CheckCall(call);
            case IndexExpr index:
            {
                var target = Check(index.Target);
                var position = Check(index.Index);
                // An index that is not a number stops here with unknown, before the target is
                // looked at.
                if (!Is(position, Tau.Number))
                    return Fail($"An index must be a number, not '{position.Name}'", index.Index);
                // A dynamic target is returned unchanged, so indexing it adds no error.
                if (IsDynamic(target))
                    return target;
                // Only a type that widens to a sequence can be indexed, e.g. a number[] target
                // gives number.
                return Widen(target) is Tau.SequenceTau sequence ? sequence.ElementType : Fail($"'{target.Name}' cannot be indexed", expr);
            }
            case UnaryExpr unary:
            {
                var operand = Check(unary.Operand);
                // Minus needs a number and ! needs a boolean. The result is the wanted type, not
                // the operand's, e.g. !true yields boolean, not the literal true.
                var wanted = unary.Operator == "-" ? Tau.Number : Tau.Boolean;
                return Is(operand, wanted) ? wanted : Fail($"Operator '{unary.Operator}' cannot be applied to '{operand.Name}'", expr);
            }
            case BinaryExpr binary:
                return CheckBinary(binary);
            case ConditionalExpr conditional:
            {
                var condition = Check(conditional.Condition);
                // A bad condition is reported, but both branches are still checked and their union
                // returned, e.g. c ? 1 : 'a' gives number | 'a'.
                if (!Is(condition, Tau.Boolean))
                    Fail($"A condition must be a boolean, not '{condition.Name}'", conditional.Condition);
                return Tau.Union(Check(conditional.Then), Check(conditional.Else));
            }
            case RecordExpr record:
            {
                var members = new Dictionary<string, Tau>();
                foreach (var (name, value) in record.Fields)
                {
                    // Check runs before TryAdd, so a repeated member's value is still checked,
                    // while the first type given is kept.
                    if (!members.TryAdd(name, Check(value)))
                        Fail($"The member '{name}' is given twice", value);
                }

                return Tau.Record(members, false);
            }
            case SequenceExpr sequence:
                // Element types are unioned: [1, 2] gives number[], and [] gives nothing[].
                return Tau.Sequence(Tau.Union(sequence.Elements.Select(Check).ToArray()));
            case ProvideExpr provide:
                // The value under the key is not checked here; the node's type is just the written
                // type.
                return Resolve(provide.Type);
            default:
                return Tau.Unknown;
        }
    }

    private Tau CheckMember(MemberExpr member)
    {
        // A path that names a module is rejected first, so Outer.Inner used as a value is an
        // error.
        if (ResolveModule(member).IsSome)
            return Fail($"'{member.Member}' is a module, not a value", member);
        if (ResolveModule(member.Target).TryGetValue(out var module))
        {
            return module.Values.Get(member.Member).TryGetValue(out var symbol)
                ? symbol.Type
                : Fail($"The module has no member '{member.Member}'", member);
        }

        // The target is not a module, so it is checked as an ordinary value and its member found
        // by type.
        return MemberType(Check(member.Target), member);
    }

    private Tau MemberType(Tau target, MemberExpr member)
    {
        // Besides dynamic types, nothing passes through unchanged, so reading a member from it
        // adds no error.
        if (IsDynamic(target) || target == Tau.Nothing)
            return target;

        switch (Widen(target))
        {
            case Tau.RecordTau record when record.Members.TryGetValue(member.Member, out var type):
                // Optional members read as nullable, e.g. b on { b?: text } gives text?.
                return record.IsOptional(member.Member) ? Tau.Nullable(type, Nullness.Nullable) : type;
            case Tau.NullableTau nullable:
                // Only a warning. The read goes on into the inner type and the result is made
                // nullable, e.g. a on { a: number }? gives number?.
                errors.Add(new(new TypeError($"The value may be null when reading '{member.Member}'", ErrorLevel.Warning), member.Location));
                return Tau.Nullable(MemberType(nullable.Inner, member), Nullness.Nullable);
            case Tau.UnionTau union:
                // Each case is looked up on its own. A case lacking the member reports an error
                // and adds unknown to the union.
                return Tau.Union(union.Cases.Select(c => MemberType(c, member)).ToArray());
            default:
                return Fail($"'{target.Name}' has no member '{member.Member}'", member);
        }
    }

    private Tau CheckCall(CallExpr call)
    {
        var target = Check(call.Target);
        // Arguments are checked before the target is judged, so errors inside them are reported
        // even when the call fails.
        var arguments = call.Arguments.Select(Check).ToList();
        if (IsDynamic(target))
            return target;
        if (!target.IsFunction(out var signature))
            return Fail($"'{target.Name}' is not a function", call.Target);
        // A count mismatch returns unknown without comparing any argument types.
        if (signature.Parameters.Count != arguments.Count)
            return Fail($"Expected {signature.Parameters.Count} arguments but got {arguments.Count}", call);

        for (var i = 0; i < arguments.Count; i++)
        {
            // Argument mismatches are reported, but the declared result type is still returned.
            if (!IsAssignable(arguments[i], signature.Parameters[i]))
                Fail($"Argument {i + 1} should be '{signature.Parameters[i].Name}' but is '{arguments[i].Name}'", call.Arguments[i]);
        }

        return signature.Result;
    }

    private Tau CheckBinary(BinaryExpr binary)
    {
        var left = Check(binary.Left);
        var right = Check(binary.Right);
        switch (binary.Operator)
        {
            case "==" or "!=":
                // Equality accepts any operand types.
                return Tau.Boolean;
            case "&&" or "||":
                return Is(left, Tau.Boolean) && Is(right, Tau.Boolean) ? Tau.Boolean : Mismatch(binary, left, right);
            case "+" when Is(left, Tau.Number) && Is(right, Tau.Number):
                // With a dynamic operand the sum is unknown rather than number.
                return IsDynamic(left) || IsDynamic(right) ? Tau.Unknown : Tau.Number;
            // Text join: one side must be text and the other any type IsTextual accepts. Number
            // plus number was taken by the case above.
            case "+" when (Is(left, Tau.Text) && IsTextual(right)) || (IsTextual(left) && Is(right, Tau.Text)):
                return Tau.Text;
            case "+" or "-" or "*" or "/" or "%":
                return Is(left, Tau.Number) && Is(right, Tau.Number) ? Tau.Number : Mismatch(binary, left, right);
            default:
                // The remaining operators are comparisons. Both sides must be of the same type
                // among number, text and datetime, so comparing a number with text is an error.
                return new[] { Tau.Number, Tau.Text, Tau.DateTime }.Any(t => Is(left, t) && Is(right, t))
                    ? Tau.Boolean
                    : Mismatch(binary, left, right);
        }
    }

    /// <summary>
    /// The types that join text with <c>+</c>.
    /// </summary>
    private static bool IsTextual(Tau type) => new[] { Tau.Text, Tau.Number, Tau.Boolean, Tau.DateTime }.Any(t => Is(type, t));

    private Tau Mismatch(BinaryExpr binary, Tau left, Tau right)
        => Fail($"Operator '{binary.Operator}' cannot be applied to '{left.Name}' and '{right.Name}'", binary);

    /// <summary>
    /// Every failure adds an error at the node's location and makes the node unknown.
    /// </summary>
    private Tau Fail(string message, Expr at)
    {
        errors.Add(new(new TypeError(message, ErrorLevel.Error), at.Location));
        return Tau.Unknown;
    }
}
