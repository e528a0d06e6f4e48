/*
 * Fills a 100-pixel-high CustomListBox with 30 rows and checks that its vertical scrollbar's range
 * reaches the last row.
 */
using System.Windows.Forms;
using ElbeRix.Controls;

namespace Net48.Tests;

public class CustomListBoxTests
{
    [Fact]
    public void TheScrollbarReachesTheLastRow()
    {
        var list = new CustomListBox { Height = 100 };
        for (int i = 0; i < 30; i++)
            list.Items.Add("row " + i);

        var scrollbar = list.Controls.OfType<VScrollBar>().Single();
        // Rows are taken as font height plus 8 pixels; the largest value a scrollbar can reach is
        // Maximum − LargeChange + 1, which must equal this overflow.
        int overflow = 30 * (list.Font.Height + 8) - list.ClientRectangle.Height;
        Assert.Equal(overflow, scrollbar.Maximum - scrollbar.LargeChange + 1);
    }
}
