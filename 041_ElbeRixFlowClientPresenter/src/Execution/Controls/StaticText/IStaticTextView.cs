/*
 * Static text view, initialized with its text and whether it takes focus.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.StaticText;

public interface IStaticTextView
{
    void Initialize(string value, bool focusable);
}
