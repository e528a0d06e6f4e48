/*
 * Checks that ElementsAtAsync with indices 3, 1, 1 yields b then d: the items come in source
 * order, and the repeated index gives its item once.
 */
using ElbeRix.Framework.Util;

namespace Framework.Tests;

public class AsyncEnumerableExtensionsTests
{
    [Fact]
    public async Task ElementsAtAsyncServesTheIndicesAfterARepeatedOne()
    {
        var items = new[] { "a", "b", "c", "d" }.ToAsyncEnumerable();

        Assert.Equal(new[] { "b", "d" }, await items.ElementsAtAsync(new[] { 3, 1, 1 }).ToArrayAsync());
    }
}
