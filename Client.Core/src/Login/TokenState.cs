using Client.Core.Authentication;

namespace Client.Core.Login;

/// <summary>The tokens a sign-in at an installation gave.</summary>
public sealed record TokenState(Installation Installation, AccessToken AccessToken, RefreshToken RefreshToken, IdentityToken IdentityToken, DateTimeOffset AccessTokenExpiration);

/// <summary>A finished sign-in: its tokens and the environments the user may choose from.</summary>
public sealed record LoginResult(TokenState TokenState, IReadOnlyCollection<CustomerEnvironment> Environments);
