/*
 * Reports password edits for a specific RequiredCredential, plus a separate done action that takes
 * no arguments.
 */
using ElbeRix.Flow.Client.Presenter.Login;

#nullable enable

namespace ElbeRix.Flow.Client.Android.NG.Login.Credential
{
    public interface IPasswordChangeListener
    {
        void OnPasswordChanged(RequiredCredential credential, string password);
        void OnPasswordDoneAction();
    }
}
