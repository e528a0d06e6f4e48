/*
 * Join-step view: initial texts and busy flag first, then busy updates.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution
{
    public interface IJoinStepView
    {
        void Initialize(string text, string refreshText, bool isBusy);
        void UpdateBusyness(bool isBusy);
    }
}
