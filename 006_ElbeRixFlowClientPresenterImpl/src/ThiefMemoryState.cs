/*
 * Keeps in memory only whether the view is showing; the flag starts false and the two setters
 * switch it.
 */
using ElbeRix.Flow.Client.Presenter.Shared;

namespace ElbeRix.Flow.Client.Presenter.Impl
{
	public class ThiefMemoryState : IThiefState
	{
		public bool IsShowing { get; private set; }

		public void SetShowing()
		{
			IsShowing = true;
		}

		public void SetHiding()
		{
			IsShowing = false;
		}
	}
}
