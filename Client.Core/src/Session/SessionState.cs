using Client.Core.Login;

namespace Client.Core.Session;

/// <summary>A signed-in session: its tokens and the organization environment it works in.</summary>
public sealed record SessionState(TokenState TokenState, CustomerEnvironment CustomerEnvironment);

public enum SessionUnavailable { SessionExpired, Other }
