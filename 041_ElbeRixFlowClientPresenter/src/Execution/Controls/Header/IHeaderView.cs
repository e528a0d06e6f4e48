/*
 * View contract for a header, set up once with a single string.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Header
{

    public interface IHeaderView
    {
        void Initialize(string value);
    }
}
