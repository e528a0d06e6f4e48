/*
 * Checks that one Publish on a WeakReceiver calls each of its two subscribed actions once.
 */
using ElbeRix.Flow.Client.Presenter.Shared;

namespace Presenter.Tests;

public class WeakReceiverTests
{
    private static int first, second;

    [Fact]
    public void PublishesToEveryAction()
    {
        var receiver = new WeakReceiver();
        receiver.Subscribe(() => first++);
        receiver.Subscribe(() => second++);

        receiver.Publish();

        Assert.Equal((1, 1), (first, second));
    }
}
