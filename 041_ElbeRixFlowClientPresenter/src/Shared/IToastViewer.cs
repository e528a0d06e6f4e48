/*
 * Shows a toast with a title and text; flags choose long duration and error styling.
 */
namespace ElbeRix.Flow.Client.Presenter.Shared;

public interface IToastViewer
{
	void ShowToastMessage(string title, string text, bool isLongDuration, bool isError);
}
