/*
 * Script types as objects. Primitive types are shared singletons, and factory methods build
 * literal, nullable, sequence, record, function and union types from nested classes. Each type
 * prints itself in script syntax once and caches the text in Name. That printed text also decides
 * identity where Union drops repeated cases and where UnionTau.Join compares widened cases. Accept
 * sends each type to its one ITypeVisitor method, and TraverseReference finds named types in the
 * universe or along a module path.
 */
using System.Text;
using Engine.Scripting2.Typing.Types;

namespace Engine.Scripting2.Typing;

/// <summary>
/// A script type. <see cref="Name"/> is the type written in script syntax, which
/// <c>ExpressionParser.ParseType</c> reads back.
/// </summary>
public abstract class Tau
{
    private string _name;

    private protected Tau() { }

    /// <summary>
    /// Single shared instances, so reference comparison works for them, as in Union's check against
    /// Nothing.
    /// </summary>
    public static Tau Any { get; } = new PrimitiveTau(Primitive.Any, "any");
    public static Tau Unknown { get; } = new PrimitiveTau(Primitive.Unknown, "unknown");
    public static Tau UnknownPrimitive { get; } = new PrimitiveTau(Primitive.UnknownPrimitive, "primitive");
    public static Tau Null { get; } = new PrimitiveTau(Primitive.Null, "null");
    /// <summary>
    /// Union drops Nothing from its cases, so number | nothing is just number.
    /// </summary>
    public static Tau Nothing { get; } = new PrimitiveTau(Primitive.Nothing, "nothing");
    public static Tau Text { get; } = new PrimitiveTau(Primitive.Text, "text");
    public static Tau Number { get; } = new PrimitiveTau(Primitive.Number, "number");
    public static Tau Boolean { get; } = new PrimitiveTau(Primitive.Boolean, "boolean");
    public static Tau DateTime { get; } = new PrimitiveTau(Primitive.DateTime, "datetime");
    public static Tau Binary { get; } = new PrimitiveTau(Primitive.Binary, "binary");

    public static Tau TextLiteral(string value) => new TextLiteralTau(value);

    public static Tau BooleanLiteral(bool value) => new BooleanLiteralTau(value);

    public static Tau Nullable(Tau inner, Nullness nullness) => new NullableTau(inner, nullness);

    public static Tau Sequence(Tau elementType) => new SequenceTau(elementType);

    /// <summary>
    /// With optional set, every member may be missing from a value of the record type.
    /// </summary>
    public static Tau Record(IReadOnlyDictionary<string, Tau> members, bool optional)
        => new RecordTau(members, optional ? members.Keys.ToHashSet() : []);

    /// <summary>
    /// Lets members be optional one by one, unlike the public overload, which makes all or none
    /// optional.
    /// </summary>
    internal static Tau Record(IReadOnlyDictionary<string, Tau> members, IReadOnlySet<string> optionalMembers)
        => new RecordTau(members, optionalMembers);

    public static Tau Function(IReadOnlyList<Tau> parameters, Tau result) => new FunctionTau(parameters, result);

    /// <summary>
    /// Nested unions are flattened and repeated cases dropped; a single case is returned as it is
    /// and no case at all gives <see cref="Nothing"/>.
    /// </summary>
    public static Tau Union(params Tau[] cases)
    {
        var flat = new List<Tau>();
        // Cases that are unions are spread into their own cases.
        foreach (var c in cases.SelectMany(c => c is UnionTau u ? u.Cases : new[] { c }))
        {
            // Duplicates are found by printed name, so distinct objects that print alike count as
            // one, e.g. text, 'a', text gives text | 'a'.
            if (c != Nothing && flat.All(f => f.Name != c.Name))
                flat.Add(c);
        }

        // e.g. number and nothing give number alone, and no cases at all give Nothing.
        return flat.Count switch
        {
            0 => Nothing,
            1 => flat[0],
            _ => new UnionTau(flat)
        };
    }

    /// <summary>
    /// Looks a type name up in the given module path, or in the universe when there is none.
    /// </summary>
    public static Maybe<Tau> TraverseReference(string name, Maybe<TypeNamespace> module, IReadOnlyList<Tau> arguments,
        IEnvironment<TypeConstructor> universe, IEnvironment<ITypeContainer> modules)
    {
        // Without a module path, the name is looked up only in the universe.
        if (!module.TryGetValue(out var ns))
            return universe.Get(name).TryGetValue(out var constructor) ? constructor.Apply(arguments) : Maybe.None;

        Maybe<ITypeContainer> container = Maybe.None;
        // For the path Outer.Inner, the loop finds Outer among modules and then Inner among
        // Outer's containers.
        foreach (var part in ns.Path)
            container = container.TryGetValue(out var parent) ? parent.TypeContainers.Get(part) : modules.Get(part);

        // The name is then looked up among the found container's types and applied to the
        // arguments. An empty path or a missing name gives None.
        return container.TryGetValue(out var found) && found.Types.Get(name).TryGetValue(out var declared)
            ? declared.Apply(arguments)
            : Maybe.None;
    }

    public abstract TResult Accept<TContext, TResult>(ITypeVisitor<TContext, TResult> visitor, TContext context);

    /// <summary>
    /// Printed on first use and cached in _name.
    /// </summary>
    public string Name => _name ??= Print();

    public bool IsFunction(out IFunctionSignature signature)
    {
        // Only a FunctionTau counts; a union of functions or a nullable function does not.
        signature = this as FunctionTau;
        return signature is not null;
    }

    public Symbol ToSymbol(Origin origin) => new(this, origin);

    public override string ToString() => Name;

    private protected abstract string Print();

    /// <summary>
    /// Unions and function types are put in parentheses where a postfix follows them.
    /// </summary>
    private protected static string Wrap(Tau type) => type is UnionTau or FunctionTau ? $"({type.Name})" : type.Name;

    /// <summary>
    /// Wraps text in single quotes and escapes quote, backslash, newline, carriage return and tab
    /// with a backslash, e.g. it's becomes 'it\'s'.
    /// </summary>
    internal static string Quote(string text)
    {
        var sb = new StringBuilder("'");
        foreach (var c in text)
        {
            sb.Append(c switch
            {
                '\'' => "\\'",
                '\\' => "\\\\",
                '\n' => "\\n",
                '\r' => "\\r",
                '\t' => "\\t",
                _ => c.ToString()
            });
        }

        return sb.Append('\'').ToString();
    }

    internal enum Primitive
    {
        Any,
        Unknown,
        UnknownPrimitive,
        Null,
        Nothing,
        Text,
        Number,
        Boolean,
        DateTime,
        Binary
    }

    internal sealed class PrimitiveTau(Primitive kind, string name) : Tau
    {
        public Primitive Kind { get; } = kind;

        private protected override string Print() => name;

        /// <summary>
        /// The default arm is reached only by Binary. Nothing is sent to VisitVoid.
        /// </summary>
        public override TResult Accept<TContext, TResult>(ITypeVisitor<TContext, TResult> visitor, TContext context) => Kind switch
        {
            Primitive.Any => visitor.VisitAny(context),
            Primitive.Unknown => visitor.VisitUnknown(context),
            Primitive.UnknownPrimitive => visitor.VisitUnknownPrimitive(context),
            Primitive.Null => visitor.VisitNull(context),
            Primitive.Nothing => visitor.VisitVoid(context),
            Primitive.Text => visitor.VisitText(context),
            Primitive.Number => visitor.VisitNumber(context),
            Primitive.Boolean => visitor.VisitBoolean(context),
            Primitive.DateTime => visitor.VisitDate(context),
            _ => visitor.VisitBinary(context)
        };
    }

    internal sealed class TextLiteralTau(string value) : Tau
    {
        public string Value { get; } = value;

        private protected override string Print() => Quote(Value);

        public override TResult Accept<TContext, TResult>(ITypeVisitor<TContext, TResult> visitor, TContext context)
            => visitor.VisitTextLiteral(context, Value);
    }

    internal sealed class BooleanLiteralTau(bool value) : Tau
    {
        public bool Value { get; } = value;

        private protected override string Print() => Value ? "true" : "false";

        public override TResult Accept<TContext, TResult>(ITypeVisitor<TContext, TResult> visitor, TContext context)
            => visitor.VisitBooleanLiteral(context, Value);
    }

    internal sealed class NullableTau(Tau inner, Nullness nullness) : Tau
    {
        public Tau Inner { get; } = inner;
        public Nullness Nullness { get; } = nullness;

        /// <summary>
        /// Never prints the inner type alone and Always prints null, so only Nullable shows the ?
        /// suffix, e.g. (text | number)?.
        /// </summary>
        private protected override string Print() => Nullness switch
        {
            Nullness.Never => Inner.Name,
            Nullness.Always => Null.Name,
            _ => Wrap(Inner) + "?"
        };

        public override TResult Accept<TContext, TResult>(ITypeVisitor<TContext, TResult> visitor, TContext context)
            => visitor.VisitNullable(context, Inner, Nullness);
    }

    internal sealed class SequenceTau(Tau elementType) : Tau
    {
        public Tau ElementType { get; } = elementType;

        /// <summary>
        /// e.g. a sequence of text | number prints (text | number)[].
        /// </summary>
        private protected override string Print() => Wrap(ElementType) + "[]";

        public override TResult Accept<TContext, TResult>(ITypeVisitor<TContext, TResult> visitor, TContext context)
            => visitor.VisitSequence(context, ElementType);
    }

    internal sealed class RecordTau(IReadOnlyDictionary<string, Tau> members, IReadOnlySet<string> optionalMembers) : Tau, IComplexContents
    {
        public IReadOnlyDictionary<string, Tau> Members { get; } = members;

        /// <summary>
        /// Consults only the set given at construction, not Members.
        /// </summary>
        public bool IsOptional(string member) => optionalMembers.Contains(member);

        private protected override string Print() => Members.Count == 0
            ? "{}"
            : "{ " + string.Join(", ", Members.Select(m => $"{Key(m.Key)}{(IsOptional(m.Key) ? "?" : "")}: {m.Value.Name}")) + " }";

        /// <summary>
        /// Names that are not identifiers are quoted, e.g. { 'first name': text }.
        /// </summary>
        private static string Key(string name) => Parsing.Tokenizer.IsIdentifier(name) ? name : Quote(name);

        public override TResult Accept<TContext, TResult>(ITypeVisitor<TContext, TResult> visitor, TContext context)
            => visitor.VisitRecord(context, this);
    }

    internal sealed class FunctionTau(IReadOnlyList<Tau> parameters, Tau result) : Tau, IFunctionSignature
    {
        public IReadOnlyList<Tau> Parameters { get; } = parameters;
        public Tau Result { get; } = result;

        /// <summary>
        /// e.g. number and text to boolean prints (number, text) -&gt; boolean.
        /// </summary>
        private protected override string Print() => $"({string.Join(", ", Parameters.Select(p => p.Name))}) -> {Result.Name}";

        public override TResult Accept<TContext, TResult>(ITypeVisitor<TContext, TResult> visitor, TContext context)
            => visitor.VisitFunction(context, this);
    }

    internal sealed class UnionTau(IReadOnlyList<Tau> cases) : Tau
    {
        public IReadOnlyList<Tau> Cases { get; } = cases;

        /// <summary>
        /// Only function cases get parentheses, e.g. text | ((number) -&gt; text).
        /// </summary>
        private protected override string Print() => string.Join(" | ", Cases.Select(c => c is FunctionTau ? $"({c.Name})" : c.Name));

        public override TResult Accept<TContext, TResult>(ITypeVisitor<TContext, TResult> visitor, TContext context)
            => visitor.VisitUnion(context, Cases, Join());

        private Maybe<Tau> Join()
        {
            // Cases are widened and compared by printed name. The join is the first widened case
            // when all agree, otherwise None.
            var widened = Cases.Select(TypeRelations.Widen).ToList();
            return widened.All(w => w.Name == widened[0].Name) ? widened[0] : Maybe.None;
        }
    }
}
