/*
 * Static text control presenter contract; declares no members of its own.
 */
using ElbeRix.Flow.Client.Presenter.Execution.Controls;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.StaticText;

public interface IStaticTextPresenter : IControlPresenter<IStaticTextView>
{

}
