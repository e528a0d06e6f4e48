using Elberix.Connector.Shared.DesignTime.Model;
using Elberix.Connector.Shared.Misc.Model;

namespace Elberix.Connector.UI.TaskConfiguration
{
    /// <summary>
    /// A task editor the host loads by its TaskEditor attribute: it is initialized with the task, shows
    /// its UI (T) in the designer's window and exports the task's configuration.
    /// </summary>
    public interface ITaskEditor<out T>
    {
        T GetUIImplementation();

        void Initialize(InitializeSettings settings);

        string Export();

        UIKind UIKind { get; }

        bool IsReversible { get; }

        bool IsTrigger { get; }

        bool IsAcceptable { get; }

        VariableType OutputType { get; }

        WorkflowVariable GetOutputVariable();

        string[] GetVariableMappings();

        string[] GetSearchBasis();

        ValidationIssue[] GetValidationIssues();
    }
}
