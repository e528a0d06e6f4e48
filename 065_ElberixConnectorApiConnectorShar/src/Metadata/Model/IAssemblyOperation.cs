using Elberix.Connector.Shared.DesignTime.Model;

namespace Elberix.Connector.ApiConnector.Shared.Metadata.Model
{
    /// <summary>
    /// Locates an operation's implementation by type and assembly name.
    /// </summary>
    public interface IAssemblyOperation
    {
        /// <summary>
        /// The type that implements the operation
        /// </summary>
        string DeclaringType { get; set; }

        /// <summary>
        /// Name of the assembly that implements the operation in <see cref="DeclaringType"/>
        /// </summary>
        string AssemblyName { get; set; }

        /// <summary>The class declaring the operation's method (not sent).</summary>
        System.Type OriginType { get; set; }

        /// <summary>The operation reports its own failures instead of throwing.</summary>
        bool IsExceptionAware { get; set; }

        ParentContainer[] ParentContainers { get; set; }

        OperationAvailabilityState Availability { get; set; }
    }

    /// <summary>Whether an operation may be offered for a configuration.</summary>
    public class OperationAvailabilityState
    {
        public bool IsOperationAvailable { get; set; } = true;
    }
}
