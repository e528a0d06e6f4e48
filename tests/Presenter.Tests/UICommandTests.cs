using ElbeRix.Flow.Client.Presenter.Shared;

namespace Presenter.Tests;

/// <summary>
/// The test class is its own load mask, so shown tells whether the mask was left on.
/// </summary>
public class UICommandTests : ILoadMask
{
    private bool shown;

    void ILoadMask.Show() => shown = true;
    void ILoadMask.Hide() => shown = false;

    private static Task Fail() => Task.FromException(new InvalidOperationException("server not reached"));

    [Fact]
    public async Task HidesTheLoadMaskWhenTheCommandFails()
    {
        // Each overload must hide the mask when its task fails, and still pass the exception on.
        await Assert.ThrowsAsync<InvalidOperationException>(() => new UICommand(() => Fail()).InLoadMask(this).Run());
        Assert.False(shown);
        await Assert.ThrowsAsync<InvalidOperationException>(() => new UICommand<int>(_ => Fail()).InLoadMask(this).Run(1));
        Assert.False(shown);
        await Assert.ThrowsAsync<InvalidOperationException>(() => new UICommand<int, int>((_, _) => Fail()).InLoadMask(this).Run(1, 2));
        Assert.False(shown);
    }
}
