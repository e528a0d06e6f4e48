/*
 * Shows a form for entering basic authentication credentials.
 */
namespace ElbeRix.Flow.Client.Presenter.Shared.Network
{
    public interface IRequestCredentialViewer
    {
        void ShowBasicForm();
    }
}
