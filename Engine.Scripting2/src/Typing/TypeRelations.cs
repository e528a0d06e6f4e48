namespace Engine.Scripting2.Typing;

/// <summary>
/// Which types a value of one type may be used as.
/// </summary>
internal static class TypeRelations
{
    /// <summary>
    /// any, unknown and primitive switch checking off: they fit everywhere and take anything.
    /// </summary>
    public static bool IsDynamic(Tau type) => type is Tau.PrimitiveTau { Kind: Tau.Primitive.Any or Tau.Primitive.Unknown or Tau.Primitive.UnknownPrimitive };

    /// <summary>
    /// Literal types widen to their base type; a nullable that is never null is its inner type
    /// and one that is always null is null.
    /// </summary>
    public static Tau Widen(Tau type) => type switch
    {
        Tau.TextLiteralTau => Tau.Text,
        Tau.BooleanLiteralTau => Tau.Boolean,
        Tau.NullableTau { Nullness: Nullness.Never } n => Widen(n.Inner),
        Tau.NullableTau { Nullness: Nullness.Always } => Tau.Null,
        _ => type
    };

    /// <summary>
    /// Whether the type, once widened, is the given primitive or is dynamic.
    /// </summary>
    public static bool Is(Tau type, Tau primitive) => IsDynamic(type) || Widen(type) == primitive;

    public static bool IsAssignable(Tau from, Tau to)
    {
        if (IsDynamic(from) || IsDynamic(to) || from == Tau.Nothing || from.Name == to.Name)
            return true;

        switch (from)
        {
            case Tau.NullableTau { Nullness: Nullness.Never } n:
                return IsAssignable(n.Inner, to);
            case Tau.NullableTau { Nullness: Nullness.Always }:
                return IsAssignable(Tau.Null, to);
            case Tau.UnionTau u:
                return u.Cases.All(c => IsAssignable(c, to));
        }

        switch (to)
        {
            case Tau.NullableTau { Nullness: Nullness.Never } n:
                return IsAssignable(from, n.Inner);
            case Tau.NullableTau { Nullness: Nullness.Always }:
                return IsAssignable(from, Tau.Null);
            case Tau.NullableTau n:
                return from == Tau.Null || IsAssignable(from, n.Inner)
                    || from is Tau.NullableTau f && IsAssignable(f.Inner, n.Inner);
            case Tau.UnionTau u:
                return u.Cases.Any(c => IsAssignable(from, c));
            case Tau.PrimitiveTau:
                return Widen(from) == to;
            case Tau.SequenceTau s:
                return from is Tau.SequenceTau fs && IsAssignable(fs.ElementType, s.ElementType);
            case Tau.RecordTau r:
                return from is Tau.RecordTau fr && r.Members.All(m => fr.Members.TryGetValue(m.Key, out var t)
                    ? IsAssignable(t, m.Value) && (r.IsOptional(m.Key) || !fr.IsOptional(m.Key))
                    : r.IsOptional(m.Key));
            case Tau.FunctionTau fn:
                return from is Tau.FunctionTau ff && ff.Parameters.Count == fn.Parameters.Count
                    && ff.Parameters.Zip(fn.Parameters).All(p => IsAssignable(p.Second, p.First))
                    && IsAssignable(ff.Result, fn.Result);
        }

        return false;
    }
}
