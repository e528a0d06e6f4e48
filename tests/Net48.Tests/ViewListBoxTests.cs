/*
 * Moves the selected row of a view list box up, then down twice, and checks that the row keeps its
 * selection.
 */
using System.Windows.Forms;
using ElbeRix.Controls.ViewListBox;

namespace Net48.Tests;

public class ViewListBoxTests
{
    [Fact]
    public void TheSelectedItemStaysSelectedWhenMoved()
    {
        var list = new ViewListBox();
        list.CreateRow += (s, e) => e.Control = new Label { Text = (string)e.Item };
        foreach (var item in new[] { "a", "b", "c" })
            list.Rows.Add(item);

        list.SelectedItem = "b";
        list.MoveUp("b");
        Assert.Equal("b", list.SelectedItem);
        list.MoveDown("b");
        list.MoveDown("b");
        Assert.Equal("b", list.SelectedItem);
        // Trace: a,b,c becomes b,a,c after the move up, a,b,c after the first move down, and a,c,b
        // after the second.
        Assert.Equal(new object[] { "a", "c", "b" }, list.Rows);
    }
}
