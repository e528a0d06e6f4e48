/*
 * Reports diagnostics as enabled only when the settings flag is on and the client type is neither
 * WebBrowser nor DesktopAgent.
 */
using ElbeRix.Flow.Client.Presenter.Diagnostic;
using ElbeRix.Flow.Client.Presenter.Settings;
using ElbeRix.Flow.Engine.Runtime;

namespace ElbeRix.Flow.Client.Presenter.Impl.Diagnostic;

public class DiagnosticEnabledChecker(ISettings settings, ClientType clientType) : IDiagnosticEnabledChecker
{
    private readonly List<ClientType> _unsupportedClientTypes = [ClientType.WebBrowser, ClientType.DesktopAgent];

    public bool HasDiagnosticEnabled()
    {
        return !_unsupportedClientTypes.Contains(clientType) && settings.DiagnosticEnabled;
    }
}
