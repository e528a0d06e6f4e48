/*
 * Contract every command exposes: its text, required variables, XML task configuration, output
 * variable shape and whether it is reversible.
 */
namespace Elberix.Connector.Database.Shared.Query
{
    using System.Collections.Generic;
    using Elberix.Connector.Shared.DesignTime.Model;

    public interface ICommand
    {
        string CommandText { get; }

        IEnumerable<VariableUsage> GetRequiredVariables(WorkflowVariableCollection variableSpace);

        string ToTaskConfiguration();

        WorkflowVariable GetOutputVariable();

        bool IsReversible { get; }
    }
}
