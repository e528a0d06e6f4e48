using ElbeRix.Flow.Engine.Runtime.UI;

namespace Workflow.Tests;

public class RuntimeTests
{
    [Fact]
    public void NarrowedListFilterKeepsOriginalGroupNumbers()
    {
        var list = new SelectableListRowCollection(false);
        var noScan = new Dictionary<string, string>();
        list.WithRows(new[]
        {
            new SelectableListRow(list, 0, "pear", "", "", "fruit", noScan),
            new SelectableListRow(list, 1, "carrot", "", "", "veg", noScan),
        });

        var narrowed = FilteredListRowGroupCollection.Create(list, "ca").ChangeFilter("car");

        Assert.Equal(1, narrowed.GetGroupIndex("veg"));
        Assert.Equal("veg", narrowed[1].Text);
    }
}
