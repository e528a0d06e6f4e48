/*
 * Six item style colors; Red is 0 and so the default.
 */
namespace ElbeRix.Flow.Client.Presenter.Shared.Branding
{
	public enum ItemStyleCode
	{
		Red,
		Green,
		Yellow,
		Blue,
		Purple,
		Gray
	}
}
