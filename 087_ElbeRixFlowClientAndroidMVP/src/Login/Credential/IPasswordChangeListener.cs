/*
 * Callbacks for password edits, each tied to its required credential, and for the done action.
 */
using ElbeRix.Flow.Client.Presenter.Login;

namespace ElbeRix.Flow.Client.Android.MVP.Login.Credential
{
    public interface IPasswordChangeListener
    {
        void OnPasswordChanged(RequiredCredential credential, string password);

        void OnPasswordDoneAction();
    }
}
