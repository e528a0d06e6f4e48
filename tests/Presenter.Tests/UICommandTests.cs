/*
 * Checks that UICommand with zero, one and two arguments hides the load mask when its task fails,
 * using the test class itself as the ILoadMask. It also checks that a grid's delete command
 * follows the enabledness the presenter sets. Idle builds the presenter fake that other test
 * classes reuse.
 */
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Table;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.Presenter.ViewModels.Controls.Grid;

namespace Presenter.Tests;

public class UICommandTests : ILoadMask
{
    /// <summary>
    /// Show sets this and Hide clears it, so false after a failed run means the mask did not stay
    /// shown.
    /// </summary>
    private bool shown;

    void ILoadMask.Show() => shown = true;
    void ILoadMask.Hide() => shown = false;

    /// <summary>
    /// The task is already faulted, so the exception surfaces when the command awaits it.
    /// </summary>
    private static Task Fail() => Task.FromException(new InvalidOperationException("server not reached"));

    [Fact]
    public async Task HidesTheLoadMaskWhenTheCommandFails()
    {
        await Assert.ThrowsAsync<InvalidOperationException>(() => new UICommand(() => Fail()).InLoadMask(this).Run());
        Assert.False(shown);
        await Assert.ThrowsAsync<InvalidOperationException>(() => new UICommand<int>(_ => Fail()).InLoadMask(this).Run(1));
        Assert.False(shown);
        await Assert.ThrowsAsync<InvalidOperationException>(() => new UICommand<int, int>((_, _) => Fail()).InLoadMask(this).Run(1, 2));
        Assert.False(shown);
    }

    [Fact]
    public void GridDeleteCommandFollowsThePresenter()
    {
        var grid = new GridTableViewModel(Idle<IGridTablePresenter>(), null, null, null, null, null);
        grid.UpdateDeleteEnabledness(true);
        // After UpdateDeleteEnabledness(true), the command reports that it can execute.
        Assert.True(grid.DeleteRowsCommand.CanExecute(null));
    }

    /// <summary>A presenter whose OnInitialize does nothing and whose other members answer their default.</summary>
    public static T Idle<T>() => ExecutionTests.Fake<T>.Of((name, _) => name == "get_OnInitialize" ? new ActionStartableCommand(() => { }) : null);
}
