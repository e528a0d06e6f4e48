using Engine.Scripting2.Typing.Types;

namespace Engine.Scripting2.Typing;

/// <summary>
/// One method per kind of type; <see cref="Tau.Accept{TContext,TResult}"/> calls the one that
/// matches.
/// </summary>
public interface ITypeVisitor<in TContext, out TResult>
{
    TResult VisitAny(TContext context);
    TResult VisitUnknown(TContext context);
    TResult VisitUnknownPrimitive(TContext context);
    TResult VisitNull(TContext context);
    TResult VisitVoid(TContext context);
    TResult VisitText(TContext context);
    TResult VisitNumber(TContext context);
    TResult VisitBoolean(TContext context);
    TResult VisitDate(TContext context);
    TResult VisitBinary(TContext context);
    TResult VisitTextLiteral(TContext context, string value);
    TResult VisitBooleanLiteral(TContext context, bool value);
    TResult VisitNullable(TContext context, Tau inner, Nullness nullness);
    TResult VisitSequence(TContext context, Tau elementType);
    TResult VisitRecord(TContext context, IComplexContents contents);
    TResult VisitFunction(TContext context, IFunctionSignature signature);

    /// <summary>
    /// caseJoin is the one type that all cases widen to, e.g. <c>text</c> for <c>'a' | 'b'</c>,
    /// when there is one.
    /// </summary>
    TResult VisitUnion(TContext context, IReadOnlyCollection<Tau> cases, Maybe<Tau> caseJoin);
}
