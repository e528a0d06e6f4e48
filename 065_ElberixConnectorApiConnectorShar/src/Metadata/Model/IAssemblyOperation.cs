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
    }
}
