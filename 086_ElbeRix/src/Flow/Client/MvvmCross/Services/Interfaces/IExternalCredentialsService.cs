/*
 * Takes a set of shared external credentials and asynchronously yields a set of them back.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ElbeRix.Flow.Communication.DC.Authentication;

namespace ElbeRix.Flow.Client.MvvmCross.Services.Interfaces
{
    public interface IExternalCredentialsService
    {
        Task<IEnumerable<SharedExternalCredential>> EnterExternalCredentials(IEnumerable<SharedExternalCredential> credentials);
    }
}
