/*
 * Supplies the current screen width as an integer for layout.
 */
namespace ElbeRix.Flow.Client.Presenter.Shared;

public interface IScreenWidthProvider
{
	int ScreenWidth();
}
