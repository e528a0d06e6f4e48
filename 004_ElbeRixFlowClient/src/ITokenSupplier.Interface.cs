/*
 * Supplies OpenID authentication info as a maybe value that may be empty.
 */
namespace ElbeRix.Flow.Client
{
    using Communication.DC.Authentication;
    using Framework.Util;

    public interface ITokenSupplier
    {
        IMaybe<SharedOpenIdAuthenticationInfo> Get();
    }
}
