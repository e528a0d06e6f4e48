/*
 * Signals that the data's contract version is newer than this client supports.
 */
namespace ElbeRix.Framework.Json;

public class UnsupportedContractVersionException : InvalidOperationException
{
    public UnsupportedContractVersionException(string message) : base(message)
    {
    }

    /// <summary>
    /// For example, (3, 5) gives "Expected 3 or lower but got 5. Update of Client required."
    /// </summary>
    public UnsupportedContractVersionException(int latestSupported, int actualVersion) : base(
        $"Expected {latestSupported} or lower but got {actualVersion}. Update of Client required.")
    {
    }
}
