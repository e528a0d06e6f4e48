/*
 * Raises a contract failure as an EnvironmentException carrying only the given text, with no inner
 * exception and no data.
 */
using ElbeRix.Connector.Data;
using System.Diagnostics.Contracts;

namespace ElbeRix.Connector
{
	/// <summary>
    /// Thrown during a contract failure.
    /// </summary>
    public class ContractException : EnvironmentException
    {
        public ContractException(string text) : base(
                                text,
                                null)
        {
        }
    }
}
