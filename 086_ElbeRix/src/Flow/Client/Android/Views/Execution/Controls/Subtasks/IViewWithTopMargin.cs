/*
 * Marks a view whose top margin is switched on or off through a read-write flag.
 */
namespace ElbeRix.Flow.Client.Android.Views.Execution.Controls.Subtasks
{
    public interface IViewWithTopMargin
    {
        bool ShouldHaveMargin { get; set; }
    }
}
