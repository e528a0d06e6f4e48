/*
 * Server configuration object whose only member is the ForceLogin flag.
 */
using System.ServiceModel;
using Elberix.Flow.Communication.Failures;

namespace Elberix.Flow.Communication.DC.Administration.Configuration
{
    public class SharedServerConfiguration
    {
        public bool ForceLogin { get; set; }
    }
}
