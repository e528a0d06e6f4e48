/*
 * Binds a TypeControl to bool with a callback that records each reported value, then checks that
 * only a SetValue with false as its second argument reaches the callback; the second test applies
 * the silent call to the task editor's TypeControl.
 */
using ElbeRix.Controls.TypeControls;

namespace Net48.Tests;

/// <summary>048's BoolControl and 080's copy, reached through their TypeControl: a silent SetValue reports nothing.</summary>
public class BoolControlTests
{
    [Fact]
    public void ASilentValueIsNotReportedBack()
    {
        var reported = new List<object>();
        var control = new TypeControl();
        control.Bind(typeof(bool), null, (value, isScript) => reported.Add(value));
        control.SetValue(true, true);
        Assert.Empty(reported);
        // Only this call is reported, so the list holds exactly one false.
        control.SetValue(false, false);
        Assert.Equal(new object[] { false }, reported);
    }

    [Fact]
    public void TheTaskEditorsCopyReportsNoSilentValue()
    {
        var reported = new List<object>();
        var control = new Elberix.Connector.UI.TaskConfiguration.Controls.TypeControls.TypeControl();
        control.Bind(typeof(bool), null, (value, isScript) => reported.Add(value));
        control.SetValue(true, true);
        Assert.Empty(reported);
    }
}
