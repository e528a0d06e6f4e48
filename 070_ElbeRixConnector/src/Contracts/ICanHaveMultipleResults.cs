namespace ElbeRix.Connector.Contracts
{
    /// <summary>
    /// A contract that can stand for one value or for several.
    /// </summary>
    public interface ICanHaveMultipleResults
    {
        bool Multiple { get; }
    }
}
