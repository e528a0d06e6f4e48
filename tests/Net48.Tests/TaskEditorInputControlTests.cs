/*
 * Feeds the task editors' input controls and the SQL validator input a user could give them. The
 * tests check that binding succeeds, that a variable path keeps repeated names, and that the
 * Oracle checker reports a missing alias. UIHost supplies the variable-name rules the validator
 * calls back into.
 */
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Elberix.Connector.ApiConnector.Shared.DesignTime;
using Elberix.Connector.ApiConnector.Shared.Metadata.Model;
using Elberix.Connector.Database.Shared;
using Elberix.Connector.Shared.DesignTime;
using Elberix.Connector.Shared.DesignTime.Model;
using Elberix.Connector.UI.ApiConnector.Controls;
using Elberix.Connector.UI.Database.Validation;
using Elberix.Connector.UI.TaskConfiguration.Controls;
using ElbeRix.Controls;

namespace Net48.Tests;

/// <summary>The task editors' input controls (077, 080) and 079's SQL checker, on the input a user gives them.</summary>
public class TaskEditorInputControlTests
{
    private class UIHost : IUIHost
    {
        /// <summary>
        /// A name is valid when it starts with a letter or underscore and continues only with
        /// letters, digits or underscores. Null is read as empty, and empty always fails, whatever
        /// allowEmpty says.
        /// </summary>
        public bool IsValidVariableName(string variableName, bool allowEmpty) => Regex.IsMatch(variableName ?? "", "^[A-Za-z_][A-Za-z0-9_]*$");
        /// <summary>
        /// No word is treated as reserved.
        /// </summary>
        public bool IsReservedKeyword(string keyword) => false;
    }

    /// <summary>
    /// Passes as long as neither Bind call throws. One parameter names a .NET type that cannot be
    /// resolved; the other is in iterator mode with a table usage named Rows, which the variable
    /// collection does not contain.
    /// </summary>
    [Fact]
    public void AParameterOfAnUnknownTypeOrWithAnUnresolvedIteratorScopeBinds()
    {
        var variables = new WorkflowVariableCollection(new WorkflowVariable[] { new SimpleWorkflowVariable { Name = "customerId" } });
        var unknownType = new InputParameterMetadata { Identifier = "x", Name = "X", Type = VariableType.Scalar, DotNetTypeName = "Nowhere.Unknown, Nowhere" };
        new ApiConnectorTypeOrScriptControl().Bind(new InputParameterRuntimeValue { Identifier = "x", Mode = RuntimeMode.Constant, Value = "1" }, unknownType, variables, null);

        var simple = new InputParameterMetadata { Identifier = "y", Name = "Y", Type = VariableType.Simple, DotNetTypeName = typeof(string).AssemblyQualifiedName };
        new ApiConnectorTypeOrScriptControl().Bind(new InputParameterRuntimeValue { Identifier = "y", Mode = RuntimeMode.Iterator }, simple, variables, VariableUsage.Table("Rows"));
    }

    [Fact]
    public void AFieldNamedLikeItsRecordKeepsBothNamesInItsPath()
    {
        var order = new RecordWorkflowVariable { Name = "Order" };
        order.Children.Add(new SimpleWorkflowVariable { Name = "Order" });
        var browser = new VariableBrowserControl();
        browser.Bind(new WorkflowVariableCollection(new WorkflowVariable[] { order }), null, false, VariableType.Simple);
        var box = browser.Controls.OfType<ComboTreeBox>().Single();
        // Selects the child node, the field named Order inside the record Order; the path must
        // hold both names rather than one.
        box.SelectedNode = box.Nodes[0].Nodes[0];
        Assert.Equal(new[] { "Order", "Order" }, browser.VariableUsage.Path);
    }

    [Fact]
    public void OracleNamesHoldingLocationAreCheckedAsWritten()
    {
        // The query selects two columns, and the expected message names LocationId as lacking an
        // alias.
        var errors = new DatabaseCommandSqlValidatorFactory().CreateUtils(DatabaseType.Oracle, new UIHost()).ValidateSql("SELECT LocationId, Location FROM ifsapp.sites", true, false);
        Assert.Contains("Missing alias on: LocationId", errors.Select(e => e.ErrorMessage));
    }
}
