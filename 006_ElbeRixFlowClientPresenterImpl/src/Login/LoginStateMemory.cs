using System.Diagnostics.CodeAnalysis;
using Client.Core.Login;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Impl.Login
{
    /// <summary>
    /// Implements <see cref="ILoginStateMemory"/> using a simple in-memory field.
    /// This is a good sample implementation for any other code layer that needs to store platform-specific state.
    /// </summary>
    public class LoginStateMemory : ILoginStateMemory
    {
        private IMaybe<LoginResult> _value = Actually.No<LoginResult>();

        /// <summary>
        /// A bit more weird syntax to enable C# dynamic narrowed type checking. Calling this method and checking the return value
        /// will also set the type of the loginResult if it is present.
        /// </summary>
        public bool TryGetLoginResult([NotNullWhen(returnValue: true)] out LoginResult? loginResult)
        {
            // loginResult is null exactly when no value is stored, matching the NotNullWhen
            // contract on the return value.
            loginResult = _value.Match(x => x, () => null);
            return _value.IsSome();
        }

        /// <summary>
        /// Passing null is accepted; what ToSome does with null decides whether a later
        /// TryGetLoginResult reports a value.
        /// </summary>
        public void PutLoginResult(LoginResult? loginResult)
        {
            _value = loginResult.ToSome();
        }

        public void Clear()
        {
            _value = Actually.No<LoginResult>();
        }
    }
}
