/*
 * Immutable value holding a server address, user id, token and login type. Two instances are equal
 * when all four fields match.
 */
using ElbeRix.Flow.Client.Presenter.Values;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Impl.Login;

using Presenter.Login;

public class CredentialsViewData
{
    public CredentialsViewData(FlowServerAddress serverAddress, string userId, string token, LoginType type)
    {
        ServerAddress = serverAddress;
        UserId = userId;
        Token = token;
        Type = type;
    }

    public FlowServerAddress ServerAddress { get; }
    public string UserId { get; }
    public string Token { get; }

    public LoginType Type { get; }

    public override bool Equals(object obj)
    {
        return obj is CredentialsViewData data && data.UserId == UserId && data.Token == Token && data.Type == Type && data.ServerAddress == ServerAddress;
    }

    public override int GetHashCode()
    {
        // Hashes the same four fields that Equals compares, so equal instances get equal hash
        // codes.
        return HashHelper.CombineHashCodes(ServerAddress.GetHashCode(), Type.GetHashCode(), UserId.GetHashCode(), Token.GetHashCode());
    }
}
