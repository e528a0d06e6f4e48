/*
 * The view gets both option labels, each with its selected flag, in one Initialize call.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Binary
{
    public interface IBinaryView
    {
        void Initialize(string optionOne, bool optionOneSelected, string optionTwo, bool optionTwoSelected);
    }
}
