/*
 * Drives the code editor two ways: a tokenizer over a two-variable space is checked for token
 * offsets and colouring, then attached to an editor on a shown form so that typed characters open
 * the autocomplete window and accepting its item completes the name. A second test walks the
 * editor's undo and redo history.
 */
using System.Drawing;
using System.Windows.Forms;
using ElbeRix.Flow.Designer.CodeEditor;
using ElbeRix.Flow.Engine.Model.Variables;

namespace Net48.Tests;

/// <summary>Windows Forms tests: run under Xvfb (run.sh).</summary>
public class CodeEditorTests
{
    /// <summary>
    /// Subclassed only to reach the protected OnKeyPress, so Type feeds characters as key presses
    /// rather than setting Text, the path the autocomplete check depends on.
    /// </summary>
    private sealed class Keyboard : CodeEditorControl
    {
        public void Type(string text) { foreach (var c in text) OnKeyPress(new KeyPressEventArgs(c)); }
    }

    [Fact]
    public void TokenizesAFlowExpressionAndOffersCompletionForATypedPrefix()
    {
        var variables = new DictionaryVariableSpace(new Dictionary<string, WorkflowVariable>
        {
            ["customerName"] = SimpleVariable.Text("customerName"),
            ["count"] = SimpleVariable.Number("count"),
        });
        var tokenizer = new TemplateStringTokenizer(variables, null, singleExpression: true);

        var tokens = tokenizer.Tokenize("count + 1").Tokens.Where(t => !t.IsPadding).ToList();
        // With padding dropped, "count + 1" leaves three tokens at offsets 0, 6 and 8: the
        // variable, the plus and the number, and the plus is the one coloured blue.
        Assert.Equal(new[] { 0, 6, 8 }, tokens.Select(t => t.Start));
        Assert.Equal(Color.Blue, tokens[1].Color);

        using var form = new Form();
        var editor = new Keyboard { Dock = DockStyle.Fill, Tokenizer = tokenizer };
        form.Controls.Add(editor);
        form.Show();
        // Text is set directly and the caret moved to its end so only the typed "cu" forms the
        // prefix; of the two variables only customerName starts with it.
        editor.Text = "count + ";
        editor.SelectionStart = editor.TextLength;
        editor.Type("cu");

        var list = Application.OpenForms.OfType<AutocompleteWindow>().Single().AutocompleteList;
        Assert.Equal(new[] { "customerName" }, list.Items.Cast<AutocompleteListItem>().Select(i => i.Text));
        Assert.Equal("count + cu", editor.Text);
        editor.AcceptAutocompleteItem();
        Assert.Equal("count + customerName", editor.Text);
    }

    [Fact]
    public void UndoAfterRedoAndRedoAfterANewEditKeepTheEdits()
    {
        using var form = new Form();
        var editor = new CodeEditorControl { Dock = DockStyle.Fill };
        form.Controls.Add(editor);
        form.Show();
        editor.Insert("a");
        editor.Insert("b");

        // Undo removes b, Redo restores it, Undo removes it again; the redo must not lose the
        // earlier edit, so "a" remains.
        editor.Undo();
        editor.Redo();
        editor.Undo();
        Assert.Equal("a", editor.Text);

        // After a new edit following an undo, Redo must not bring back "b", so the text stays
        // "ac".
        editor.Insert("c");
        editor.Redo();
        Assert.Equal("ac", editor.Text);
    }
}
