/*
 * Puts a login result into memory or clears it.
 */
using Client.Core.Login;

namespace ElbeRix.Flow.Client.Presenter.Impl.Login;

public interface ILoginStateMemoryWriter
{
    void PutLoginResult(LoginResult loginResult);
    void Clear();
}
