// Plain stand-in for the TSUSEREXLib COM library (the terminal-server settings of a directory user):
// its interface only. No directory object here implements it, so callers that cast an entry's native
// object to it take their fallback path.
namespace TSUSEREXLib;

public interface IADsTSUserEx
{
    string TerminalServicesProfilePath { get; set; }
    string TerminalServicesHomeDirectory { get; set; }
    string TerminalServicesHomeDrive { get; set; }
    int AllowLogon { get; set; }
    int EnableRemoteControl { get; set; }
    int MaxDisconnectionTime { get; set; }
    int MaxConnectionTime { get; set; }
    int MaxIdleTime { get; set; }
    int ReconnectionAction { get; set; }
    int BrokenConnectionAction { get; set; }
    int ConnectClientDrivesAtLogon { get; set; }
    int ConnectClientPrintersAtLogon { get; set; }
    int DefaultToMainPrinter { get; set; }
    string TerminalServicesWorkDirectory { get; set; }
    string TerminalServicesInitialProgram { get; set; }
}
