/*
 * Loads two entries into a key-value editor, gives its second row the first row's key, and reads
 * the dictionary back.
 */
using ElbeRix.Controls.KeyValue;
using ElbeRix.Flow.Engine.Text;

namespace Net48.Tests;

public class KeyValueEditorControlTests
{
    [Fact]
    public void TwoRowsWithTheSameKeyCanBeRead()
    {
        var editor = new KeyValueEditorControl();
        editor.Dictionary = new Dictionary<string, TemplateString> { ["a"] = new TemplateString("1"), ["b"] = new TemplateString("2") };
        var rows = PropertyGridTests.Descendants(editor).OfType<KeyValueEditorRowControl>().ToList();
        // With two rows keyed a, the read keeps a single a holding the later row's value 3 instead
        // of throwing on the duplicate.
        rows[1].KeyValuePair = new KeyValuePair<string, TemplateString>("a", new TemplateString("3"));

        var read = editor.Dictionary;
        Assert.Equal(new[] { "a" }, read.Keys);
        Assert.Equal("3", read["a"].ToString());
    }
}
