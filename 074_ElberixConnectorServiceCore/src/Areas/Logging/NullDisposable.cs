namespace Elberix.Connector.Service.Core.Areas.Logging;

/// <summary>The logging scope of loggers that keep no scopes.</summary>
internal sealed class NullDisposable : IDisposable
{
    public static readonly NullDisposable Instance = new();

    public void Dispose()
    {
    }
}
