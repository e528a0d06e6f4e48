/*
 * Returns a token state asynchronously, wrapped in IMaybe because none may exist.
 */
using Client.Core.Login;

namespace ElbeRix.Flow.Client.Presenter.Impl;

using ElbeRix.Framework.Util;
using System.Threading.Tasks;

public interface ITokenStateProvider
{
    ValueTask<IMaybe<TokenState>> GetTokenState();
}
