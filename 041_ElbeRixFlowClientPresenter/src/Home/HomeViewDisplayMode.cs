namespace ElbeRix.Flow.Client.Presenter.Home;

/// <summary>
/// How the home screen lays out its menus.
/// </summary>
public enum HomeViewDisplayMode
{
    Auto,
    List,
    Grid,
    BasicGridView,
    MaximumSpace
}

public interface IHomeViewDisplayModeState
{
    HomeViewDisplayMode GetDisplayMode();

    void SetDisplayMode(HomeViewDisplayMode mode);
}
