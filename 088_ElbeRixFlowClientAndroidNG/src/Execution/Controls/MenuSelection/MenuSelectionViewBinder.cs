/*
 * Pairs a menu selection presenter with MenuSelectionView. ResourceId names the
 * control_menu_selection layout, and Bind passes the stored presenter to the view's Inject.
 */
using ElbeRix.Flow.Client.Presenter.Execution.Controls.MenuSelection;

namespace ElbeRix.Flow.Client.Android.NG.Execution.Controls.MenuSelection;

public class MenuSelectionViewBinder : ControlBinder<MenuSelectionView>
{
    private readonly IMenuSelectionPresenter _presenter;

    public MenuSelectionViewBinder(IMenuSelectionPresenter presenter) : base(presenter)
    {
        _presenter = presenter;
    }

    public override int ResourceId => Resource.Layout.control_menu_selection;

    protected override void Bind(MenuSelectionView view) => view.Inject(_presenter);
}
