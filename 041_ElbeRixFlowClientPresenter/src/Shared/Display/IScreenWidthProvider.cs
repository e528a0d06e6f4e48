/*
 * Reports the screen width as an int.
 */
namespace ElbeRix.Flow.Client.Presenter.Shared.Display
{
	public interface IScreenWidthProvider
	{
		int ScreenWidth();
	}
}
