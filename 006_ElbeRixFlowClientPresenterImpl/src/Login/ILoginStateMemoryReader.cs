/*
 * Reads a held login result, and the annotation marks the result non-null whenever true is
 * returned.
 */
using Client.Core.Login;
using System.Diagnostics.CodeAnalysis;

namespace ElbeRix.Flow.Client.Presenter.Impl.Login;

public interface ILoginStateMemoryReader
{
    bool TryGetLoginResult([NotNullWhen(true)] out LoginResult? loginResult);
}
