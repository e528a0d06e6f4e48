/*
 * Builds optional authentication outcomes holding either connector authentication info or an error
 * message, and yields an empty value when the input is missing.
 */
using ElbeRix.Flow.Communication.DC.Authentication;
using ElbeRix.Framework.Util;
using static ElbeRix.Framework.Util.Actually;

namespace ElbeRix.Flow.Client.Presenter.Impl.Authentication
{
    public static class AuthenticationResultHelper
    {
        public static IMaybe<Either<SharedConnectorAuthenticationInfo, string>> TryCreateWithError(string error)
        {
            // A null, empty or whitespace-only error yields the empty value, so only a real
            // message becomes an outcome.
            return string.IsNullOrWhiteSpace(error) is false ? new Either<SharedConnectorAuthenticationInfo, string>(error).ToSome() : Empty();
        }

        public static IMaybe<Either<SharedConnectorAuthenticationInfo, string>> TryCreateWithResult(
            SharedConnectorAuthenticationInfo result)
        {
            return result is not null ? new Either<SharedConnectorAuthenticationInfo, string>(result).ToSome() : Empty();
        }

        public static IMaybe<Either<SharedConnectorAuthenticationInfo, string>> Empty()
        {
            return No<Either<SharedConnectorAuthenticationInfo, string>>();
        }
    }
}
