using System.Text.RegularExpressions;
using ElbeRix.Controls.TypeControls.SimpleTypes;

namespace Net48.Tests;

/// <summary>048's string editor with a pattern, on a value set silently and then edited.</summary>
public class ControlsStringControlTests
{
    [Fact]
    public void ARejectedCharacterAfterASilentValueKeepsThatValue()
    {
        var control = new StringControl { StringPattern = new Regex("^[a-z]*$") };
        control.SetValue("abc", true);
        control.textBox.Text = "abc1";
        Assert.Equal("abc", control.textBox.Text);
    }
}
