/*
 * Records external callback results: key-value pairs added one at a time, a success flag, and a
 * call that clears the stored callback values.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.ExternalApp
{
    public interface IExternalAppMutator
    {
        void AddValue(string key, string value);
        void SetSuccessStatus(bool status);

        void ClearCallbackValues();
    }
}
