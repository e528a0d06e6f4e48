/*
 * Querist supplying the text a static text control shows.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.StaticText;

public interface IStaticTextQuerist
{
    string Text();
}
