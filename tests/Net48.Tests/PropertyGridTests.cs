/*
 * Drives the property grid and a variable editor through the same nested controls a user would
 * type into, then checks that each edit reaches the object behind it. ShowGrid hosts a grid in a
 * shown form. Editor finds a row's editor by its label. Descendants walks the child controls below
 * it so a test can reach the inner text box of an editor.
 */
using System.Windows.Forms;
using ElbeRix.Controls.PropertyGrid;
using ElbeRix.Controls.TextBoxControls;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime;

namespace Net48.Tests;

/// <summary>Windows Forms tests: run under Xvfb (run.sh).</summary>
public class PropertyGridTests
{
    public class Settings
    {
        public string Title { get; set; } = "old";
        public int Count { get; set; } = 1;
    }

    /// <summary>
    /// The form is shown before the adapter is assigned. The caller owns the form and disposes it.
    /// </summary>
    private static AmazingPropertyGrid ShowGrid(Form form, IAmazingPropertyGridAdapter adapter)
    {
        var grid = new AmazingPropertyGrid { Dock = DockStyle.Fill };
        form.Controls.Add(grid);
        form.Show();
        grid.PropertyGridAdapter = adapter;
        return grid;
    }

    /// <summary>
    /// Single throws when no row, or more than one row, carries the label, so labels must be unique
    /// among the grid's direct row controls.
    /// </summary>
    private static Control Editor(AmazingPropertyGrid grid, string label) =>
        grid.Controls.OfType<PropertyGridRowControl>().Single(r => r.LabelText == label).EditorControl;

    /// <summary>
    /// Recursive pre-order walk: each control comes before its own children, so First() on a
    /// filtered result returns the earliest match in that order.
    /// </summary>
    internal static IEnumerable<Control> Descendants(Control c) => c.Controls.Cast<Control>().SelectMany(x => new[] { x }.Concat(Descendants(x)));

    [Fact]
    public void PropertyGridEditsAnObjectsValues()
    {
        var settings = new Settings();
        var changed = new List<object>();
        var adapter = new ReflectingPropertyGridAdapter(settings);
        adapter.PropertyChanged += (s, value) => changed.Add(value);
        using var form = new Form();
        var grid = ShowGrid(form, adapter);

        Descendants(Editor(grid, "Title")).OfType<TextBox>().First().Text = "new title";
        Descendants(Editor(grid, "Count")).OfType<TypeTextBox>().First().Text = "42";

        Assert.Equal("new title", settings.Title);
        Assert.Equal(42, settings.Count);
        // The event values arrive in edit order: the string for Title, then the parsed int 42 for
        // Count.
        Assert.Equal(new object[] { "new title", 42 }, changed);
    }

    [Fact]
    public void VariableEditorEditsAWorkflowVariable()
    {
        var mapping = VariableMapping.FromWorkflowVariable(SimpleVariable.Text("greeting"));
        var variables = new WorkflowVariableCollection(new[] { SimpleVariable.Text("customerName") });
        using var form = new Form();
        var grid = ShowGrid(form, new VariableMappingAdapter(new VariableMappingCollection(new[] { mapping }), variables));

        var editor = Assert.IsType<VariableStringTextBox>(Editor(grid, "greeting")).CodeEditor;
        editor.Insert("Hello {customerName}");

        Assert.Equal("Hello {customerName}", mapping.MappingExpression);
        Assert.Contains("customerName", mapping.ToExpression());
    }
}
