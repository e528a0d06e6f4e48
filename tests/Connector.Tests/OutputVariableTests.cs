/*
 * Checks which outputs reach the result record built by GetOutputVariable. The Output helper wraps
 * a simple string output that can be flagged as omitted on its runtime value or hidden in its
 * metadata. Of three such outputs, only the plain one remains as a child of the complex variable.
 */
using Elberix.Connector.ApiConnector.Shared.DesignTime;
using Elberix.Connector.ApiConnector.Shared.Metadata.Model;
using Elberix.Connector.Shared.DesignTime.Model;

/// <summary>The result variable a task's editor builds from its operation's outputs (065).</summary>
public class OutputVariableTests
{
    /// <summary>
    /// The same name is set on the runtime value and on its metadata, so the child names the
    /// assertion reads are these names whichever side they come from.
    /// </summary>
    private static OutputParameterRuntimeValue Output(string name, bool omitted = false, bool hidden = false) => new()
    {
        Name = name, Omitted = omitted,
        OutputParameter = new OutputParameterMetadata { Name = name, Type = VariableType.Simple, DotNetTypeName = "System.String", IsHidden = hidden }
    };

    [Fact]
    public void OmittedAndHiddenOutputsAreLeftOutOfTheResultRecord()
    {
        var configuration = new OperationRuntimeConfiguration { OutputRuntimeValues = [Output("Id"), Output("Note", omitted: true), Output("Internal", hidden: true)] };

        Assert.Equal(["Id"], configuration.GetOutputVariable().AsComplex().Children.Select(c => c.Name));
    }
}
