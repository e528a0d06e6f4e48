using System.Windows.Forms;
using ElbeRix.Controls.ColorPallete;
using ElbeRix.Controls.PropertyGrid;

namespace Net48.Tests;

/// <summary>048's ColorDetail shown on a form under Xvfb (run.sh), its hex code typed into the focused box.</summary>
public class ColorDetailTests
{
    [Fact]
    public void OnlyAColourCodeThatParsesIsReported()
    {
        using var form = new Form();
        var detail = new ColorDetail(0);
        form.Controls.Add(detail);
        form.Show();
        var box = ((TextBoxContainer)detail.Controls.Find("hexCodeTextBox", true).Single()).TextBox;
        box.Focus();
        Application.DoEvents();
        var reported = new List<string>();
        detail.ColorHexCodesChanged += reported.Add;

        box.Text = "zzzzzz";
        box.Text = "ff8000";
        Assert.Equal(new[] { "#ff8000" }, reported);
    }
}
