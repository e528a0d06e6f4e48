/*
 * Declares a lookup of external credential info for one user name.
 */
using System.Collections.Generic;
using ElbeRix.Flow.Communication.DC.Authentication;

namespace ElbeRix.Flow.Server.DataSource.Sources
{
    public interface IExternalCredentialSource
    {
        IEnumerable<SharedExternalCredential> GetExternalCredentialsInfo(string userName);
    }
}
