/*
 * Maps a connector task's output variable into the workflow engine's variables, including a table
 * whose children contain the table itself.
 */
using Elberix.Connector.Service.Core.Areas.Workflows;
using Elberix.Connector.Shared.DesignTime.Model;
using ElbeRix.Flow.Engine.Model.Variables;

/// <summary>
/// A connector task's output variable, as a workflow step reads it back.
/// </summary>
public class ConnectorServiceTaskTests
{
    [Fact]
    public void ATableOutputHoldingItsOwnTypeMaps()
    {
        var table = new TableWorkflowVariable { Name = "Rows", TypeName = "Row" };
        table.Children.Add(new SimpleWorkflowVariable { Name = "Id", TypeName = "System.Int32" });
        // The table lists itself as a child, so mapping has to stop at the self-reference. The
        // nested table is renamed to the output name "result" and keeps the members "Id" and
        // "result".
        table.Children.Add(table);

        var output = Assert.IsType<TableVariable>(new ConnectorServiceTask { OutputVariable = table }.GetOutputVariable("result"));
        var nested = Assert.IsType<TableVariable>(output.Members["result"]);
        Assert.Equal(new[] { "Id", "result" }, nested.Members.Keys.OrderBy(k => k));
    }
}
