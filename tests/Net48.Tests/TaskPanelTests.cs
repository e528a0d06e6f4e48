/*
 * Starts two content loads on a task panel and finishes the second one first. The panel must keep
 * the newer load's control even when the older load completes afterwards.
 */
using System.Threading.Tasks;
using System.Windows.Forms;
using ElbeRix.Controls.TaskPanel;

namespace Net48.Tests;

public class TaskPanelTests
{
    [Fact]
    public async Task AnOlderLoadFinishingLastDoesNotReplaceTheNewerContent()
    {
        var panel = new TaskPanel();
        var first = new TaskCompletionSource<Control>();
        var second = new TaskCompletionSource<Control>();
        var firstLoad = panel.SetContentControl(() => first.Task);
        var secondLoad = panel.SetContentControl(() => second.Task);

        var newer = new Label();
        second.SetResult(newer);
        await secondLoad;
        first.SetResult(new Label());
        await firstLoad;

        Assert.Same(newer, panel.ContentControl);
    }
}
