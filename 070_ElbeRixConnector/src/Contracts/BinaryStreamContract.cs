namespace ElbeRix.Connector.Contracts
{
    /// <summary>
    /// Represents a BinaryStreamTrinket in a Contract.
    /// </summary>
    public class BinaryStreamContract : Contract
    {
    }
}
