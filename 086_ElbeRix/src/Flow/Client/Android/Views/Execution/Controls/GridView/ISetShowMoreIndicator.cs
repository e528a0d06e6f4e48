/*
 * Lets a view show its more-content indicator depending on whether scrolling reached the end.
 */
namespace ElbeRix.Flow.Client.Android.Views.Execution.Controls.GridView
{
    public interface ISetShowMoreIndicator
    {
        void SetMoreContentIndicator(bool scrolledToEnd);
    }
}
