/*
 * Runs one scenario on two StringControl classes from different namespaces. A value is set with
 * the second SetValue argument true, then a character the lowercase-only pattern rejects is typed.
 * The box must still show the earlier value afterwards.
 */
using System.Text.RegularExpressions;

namespace Net48.Tests;

/// <summary>048's StringControl and 080's copy with a pattern, on a value set silently and then edited.</summary>
public class StringControlTests
{
    [Fact]
    public void ARejectedCharacterAfterASilentValueKeepsThatValue()
    {
        var control = new ElbeRix.Controls.TypeControls.SimpleTypes.StringControl { StringPattern = new Regex("^[a-z]*$") };
        control.SetValue("abc", true);
        control.textBox.Text = "abc1";
        Assert.Equal("abc", control.textBox.Text);
    }

    [Fact]
    public void TheTaskEditorsCopyKeepsASilentValueOnARejectedCharacter()
    {
        var control = new Elberix.Connector.UI.TaskConfiguration.Controls.TypeControls.SimpleTypes.StringControl { StringPattern = new Regex("^[a-z]*$") };
        control.SetValue("abc", true);
        control.textBox.Text = "abc1";
        Assert.Equal("abc", control.textBox.Text);
    }
}
