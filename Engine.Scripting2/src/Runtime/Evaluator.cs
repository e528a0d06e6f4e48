/*
 * Evaluates parsed script expressions by walking the syntax tree recursively and building
 * immutable values through ValueFactory. Both public entry points pack values, modules, options
 * and a cancellation token into a Scope. That Scope passes unchanged down every recursive call and
 * is handed to called functions as their call context. Parse errors stop evaluation before any
 * tree is walked. Each node first checks for cancellation and then evaluates its children left to
 * right. Every failure is raised as an EvaluationException located at the expression at fault, and
 * names resolve to values before modules, so a value shadows a module of the same name.
 */
using Engine.Scripting2.Parsing;
using Engine.Scripting2.Syntax;
using Engine.Scripting2.Typing;

namespace Engine.Scripting2.Runtime;

/// <summary>
/// Runs script expressions. Failures are thrown as <see cref="EvaluationException"/>; an
/// expression with parse errors throws its first one as a <see cref="ParseException"/>.
/// </summary>
public static class Evaluator
{
    /// <summary>
    /// The scope starts with no Provider, so a provide expression evaluated through either public
    /// entry fails with "Nothing provides".
    /// </summary>
    public static ValueTask<Value> Eval(FlowExpression expr, EvaluationEnvironment evaluationEnvironment)
        => Eval(expr, new Scope(evaluationEnvironment.Values, evaluationEnvironment.Modules, evaluationEnvironment.Options, null,
            evaluationEnvironment.CancellationToken));

    /// <summary>
    /// Without modules or options the expression runs with none and with
    /// <see cref="RuntimeOptions.Default"/>.
    /// </summary>
    public static ValueTask<Value> Eval(FlowExpression expr, IEnvironment<Value> values, IEnvironment<IModule<Value>> modules = null,
        RuntimeOptions runtimeOptions = null, CancellationToken ct = default)
        => Eval(expr, new Scope(values, modules ?? EmptyEnvironment<IModule<Value>>.Instance, runtimeOptions ?? RuntimeOptions.Default, null, ct));

    private static ValueTask<Value> Eval(FlowExpression expr, Scope scope)
    {
        // Only the first parse error is reported, and the tree is not evaluated at all while any
        // error exists.
        if (expr.ParseErrors.Count > 0)
            throw new ParseException(expr.ParseErrors[0].Message.Item, expr.ParseErrors[0].Message.Location);
        return Eval(expr.Root, scope);
    }

    internal static async ValueTask<Value> Eval(Expr expr, Scope scope)
    {
        // The check runs at every node, so a long or deeply nested evaluation stops at the next
        // node visited after the token is cancelled.
        scope.CancellationToken.ThrowIfCancellationRequested();
        switch (expr)
        {
            case NumberExpr number:
                return ValueFactory.Instance.Number(number.Value);
            case TextExpr text:
                return ValueFactory.Instance.Text(text.Value);
            case BooleanExpr boolean:
                return ValueFactory.Instance.Boolean(boolean.Value);
            case NullExpr:
                return ValueFactory.Instance.Null();
            case NameExpr name:
                if (scope.Values.Get(name.Name).TryGetValue(out var value))
                    return value;
                // The module lookup only chooses the message: a name bound only as a module gets a
                // hint, while a name bound to neither is unknown.
                throw Fail(scope.Modules.Get(name.Name).IsSome ? $"'{name.Name}' is a module, not a value" : $"Unknown name '{name.Name}'", expr);
            case MemberExpr member:
                return await EvalMember(member, scope);
            case CallExpr call:
            {
                // The target and then every argument are evaluated before the target is checked,
                // so calling 5(1/0) reports division by zero rather than "not a function".
                var target = await Eval(call.Target, scope);
                var arguments = new List<Value>(call.Arguments.Count);
                foreach (var argument in call.Arguments)
                    arguments.Add(await Eval(argument, scope));
                if (target is not FunctionValue function)
                    throw Fail($"A {target.Kind} value is not a function", call.Target);
                // The whole Scope is passed as the call context, since Scope implements
                // IFunctionCallContext.
                return await function.Function.Invoke(arguments, scope);
            }
            case IndexExpr index:
                // C# evaluates arguments left to right, so the target is evaluated before the
                // index.
                return await EvalIndex(await Eval(index.Target, scope), await Eval(index.Index, scope), index);
            case UnaryExpr unary:
            {
                var operand = await Eval(unary.Operand, scope);
                // Only numeric negation and boolean not exist; any other pairing, such as -
                // applied to text, fails.
                if (unary.Operator == "-" && operand is NumberValue n)
                    return ValueFactory.Instance.Number(-n.Number);
                if (unary.Operator == "!" && operand is BooleanValue b)
                    return ValueFactory.Instance.Boolean(!b.Boolean);
                throw Fail($"Operator '{unary.Operator}' cannot be applied to a {operand.Kind} value", expr);
            }
            case BinaryExpr binary:
                return await EvalBinary(binary, scope);
            case ConditionalExpr conditional:
                // The condition must be a boolean, and only the branch it selects is evaluated.
                return await Eval(RequireBoolean(await Eval(conditional.Condition, scope), conditional.Condition)
                    ? conditional.Then
                    : conditional.Else, scope);
            case RecordExpr record:
            {
                var members = new Dictionary<string, Value>(record.Fields.Count);
                // Were a field name to repeat, the indexer keeps the last value instead of
                // throwing.
                foreach (var (name, field) in record.Fields)
                    members[name] = await Eval(field, scope);
                return ValueFactory.Instance.Record(members);
            }
            case SequenceExpr sequence:
            {
                var items = new List<Value>(sequence.Elements.Count);
                foreach (var element in sequence.Elements)
                    items.Add(await Eval(element, scope));
                return ValueFactory.Instance.Sequence(items);
            }
            case ProvideExpr provide:
            {
                // A missing Provider and a Provider that returns null for the key fail with the
                // same message.
                var implementation = scope.Provider?.Invoke(provide.Key) ?? throw Fail($"Nothing provides '{provide.Key}'", expr);
                // The declared type is resolved against the built-in types with an empty set of
                // type containers.
                var type = TypeResolution.Resolve(provide.Type, BuiltInTypes.Instance, EmptyEnvironment<ITypeContainer>.Instance, []);
                return ValueFactory.Instance.Function(new ProvidedFunction(type, implementation));
            }
            default:
                // Any node kind not handled above ends here and is reported as a parse failure.
                throw Fail("The script could not be parsed", expr);
        }
    }

    /// <summary>
    /// A module's member is its value; a record's missing member reads as null.
    /// </summary>
    private static async ValueTask<Value> EvalMember(MemberExpr member, Scope scope)
    {
        // Rejects a path that itself names a nested module, such as a.b where module a has no
        // value b but has a module b.
        if (ResolveModule(member, scope).IsSome)
            throw Fail($"'{member.Member}' is a module, not a value", member);
        // When the target is a module, the member is looked up only among that module's values;
        // otherwise the target is evaluated as an ordinary value below.
        if (ResolveModule(member.Target, scope).TryGetValue(out var module))
            return module.Values.Get(member.Member).TryGetValue(out var value) ? value : throw Fail($"The module has no member '{member.Member}'", member);

        var target = await Eval(member.Target, scope);
        if (target.IsRecord(out var record))
            return record.TryGetValue(member.Member, out var found) ? found : ValueFactory.Instance.Null();
        throw Fail(target.IsNull() ? $"Cannot read '{member.Member}' of null" : $"A {target.Kind} value has no member '{member.Member}'", member);
    }

    /// <summary>
    /// A path is a module only when no value shadows it at any step. A name not bound as a value is
    /// looked up among modules. A member of a module is a nested module only if that module has no
    /// value of the same name.
    /// </summary>
    private static Maybe<IModule<Value>> ResolveModule(Expr expr, Scope scope) => expr switch
    {
        NameExpr name when !scope.Values.Get(name.Name).IsSome => scope.Modules.Get(name.Name),
        MemberExpr member when ResolveModule(member.Target, scope).TryGetValue(out var parent) && !parent.Values.Get(member.Member).IsSome
            => parent.Modules.Get(member.Member),
        _ => Maybe.None
    };

    /// <summary>
    /// An index that is not a whole number within the sequence reads as null.
    /// </summary>
    private static async ValueTask<Value> EvalIndex(Value target, Value index, IndexExpr expr)
    {
        if (index is not NumberValue { Number: var number })
            throw Fail($"An index must be a number, not a {index.Kind} value", expr.Index);
        if (!target.IsSequence(out var sequence))
            throw Fail($"A {target.Kind} value cannot be indexed", expr.Target);
        // Negative or fractional indexes such as -1 or 1.5 give null before the sequence is
        // touched.
        if (number < 0 || number != decimal.Truncate(number))
            return ValueFactory.Instance.Null();
        if (target.IsMaterializedSequence(out var items))
            return number < items.Count ? items[(int)number] : ValueFactory.Instance.Null();

        // A streamed sequence is enumerated from its start on every index read. An index past the
        // end reads it entirely and then gives null.
        var position = 0;
        await foreach (var item in sequence)
        {
            // The comparison uses the value before the increment, so the first item matches index
            // 0.
            if (position++ == number)
                return item;
        }

        return ValueFactory.Instance.Null();
    }

    private static async ValueTask<Value> EvalBinary(BinaryExpr binary, Scope scope)
    {
        var left = await Eval(binary.Left, scope);
        if (binary.Operator is "&&" or "||")
        {
            // The right side is evaluated only when the left side does not decide the result.
            if (RequireBoolean(left, binary.Left) == (binary.Operator == "||"))
                return left;
            // When the left side does not decide the result, the right side must also be a
            // boolean, so true && 1 fails at the right operand.
            return ValueFactory.Instance.Boolean(RequireBoolean(await Eval(binary.Right, scope), binary.Right));
        }

        // Both operands are evaluated before the operator is checked, so an error on the right
        // surfaces even when the pair of kinds is unsupported.
        var right = await Eval(binary.Right, scope);
        try
        {
            switch (binary.Operator, left, right)
            {
                case ("==", _, _):
                    // Equality accepts operands of any kinds and never falls through to the
                    // failure below.
                    return ValueFactory.Instance.Boolean(ValueSequences.AreEqual(left, right));
                case ("!=", _, _):
                    return ValueFactory.Instance.Boolean(!ValueSequences.AreEqual(left, right));
                case ("+", NumberValue a, NumberValue b):
                    return ValueFactory.Instance.Number(a.Number + b.Number);
                case ("+", TextValue, _) or ("+", _, TextValue):
                    // When either text operand cannot be coerced, the break leads to the generic
                    // operator failure after the try block.
                    if (Coerce.AsText(left, out var l) && Coerce.AsText(right, out var r))
                        return ValueFactory.Instance.Text(l + r);
                    break;
                case ("-", NumberValue a, NumberValue b):
                    return ValueFactory.Instance.Number(a.Number - b.Number);
                case ("*", NumberValue a, NumberValue b):
                    return ValueFactory.Instance.Number(a.Number * b.Number);
                // A zero divisor is matched before the cases that divide, for both / and %, so it
                // reports a script error instead of a DivideByZeroException.
                case ("/" or "%", NumberValue, NumberValue { Number: 0 }):
                    throw Fail("Division by zero", binary);
                case ("/", NumberValue a, NumberValue b):
                    return ValueFactory.Instance.Number(a.Number / b.Number);
                case ("%", NumberValue a, NumberValue b):
                    return ValueFactory.Instance.Number(a.Number % b.Number);
                // This applies only when Compare returns an order; mismatched kinds such as 1 <
                // "2" fall through to the failure.
                case ("<" or "<=" or ">" or ">=", _, _) when Compare(left, right) is { } order:
                    return ValueFactory.Instance.Boolean(binary.Operator switch
                    {
                        "<" => order < 0,
                        "<=" => order <= 0,
                        ">" => order > 0,
                        _ => order >= 0
                    });
            }
        }
        catch (OverflowException)
        {
            // Decimal arithmetic that leaves the decimal range, for example multiplying two very
            // large numbers, becomes a script error at the binary expression.
            throw Fail("The result is too large", binary);
        }

        // Reached for every operator and kind combination not matched above.
        throw Fail($"Operator '{binary.Operator}' cannot be applied to a {left.Kind} and a {right.Kind} value", binary);
    }

    /// <summary>
    /// Numbers and date-times compare by value, and text compares ordinally by UTF-16 code unit, so
    /// the comparison is case-sensitive. Any other pair has no order.
    /// </summary>
    private static int? Compare(Value left, Value right) => (left, right) switch
    {
        (NumberValue a, NumberValue b) => a.Number.CompareTo(b.Number),
        (TextValue a, TextValue b) => string.CompareOrdinal(a.Text, b.Text),
        (DateTimeValue a, DateTimeValue b) => a.DateTime.CompareTo(b.DateTime),
        _ => null
    };

    private static bool RequireBoolean(Value value, Expr at)
        => value is BooleanValue b ? b.Boolean : throw Fail($"Expected a boolean but got a {value.Kind} value", at);

    /// <summary>
    /// Returns the exception rather than throwing it, so callers write throw Fail(...) and the
    /// location comes from the offending expression.
    /// </summary>
    private static EvaluationException Fail(string message, Expr at) => new(message, at.Location);
}

/// <summary>
/// What one evaluation runs against. Provider supplies host functions to <c>provide</c>; it is
/// set only inside modules written in the script language.
/// </summary>
internal sealed record Scope(IEnvironment<Value> Values, IEnvironment<IModule<Value>> Modules, RuntimeOptions Options,
    Func<string, Func<IReadOnlyList<Value>, IFunctionCallContext, ValueTask<Value>>> Provider, CancellationToken CancellationToken)
    : IFunctionCallContext;

/// <summary>
/// Pairs a resolved type with a host implementation; Invoke forwards the arguments and context
/// unchanged.
/// </summary>
internal sealed class ProvidedFunction(Tau type, Func<IReadOnlyList<Value>, IFunctionCallContext, ValueTask<Value>> implementation)
    : IFunctionImplementation
{
    public Tau Type { get; } = type;

    public ValueTask<Value> Invoke(IReadOnlyList<Value> arguments, IFunctionCallContext context) => implementation(arguments, context);
}
