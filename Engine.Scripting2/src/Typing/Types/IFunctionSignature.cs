/*
 * Exposes a function's parameter types, in order, and its result type.
 */
namespace Engine.Scripting2.Typing.Types;

public interface IFunctionSignature
{
    IReadOnlyList<Tau> Parameters { get; }

    Tau Result { get; }
}
