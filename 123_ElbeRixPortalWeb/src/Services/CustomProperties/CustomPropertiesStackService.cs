/*
 * Returns the environment's custom properties and custom user properties held on the current flow
 * session, to authorized callers. Both getters read WebSession.CurrentFlowSession directly and
 * ignore the empty request objects, and the injected cache provider is only passed on to
 * BaseService here.
 */
using System.Collections.Generic;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Api;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Interfaces;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Portal.Web.Helpers;
using ElbeRix.Portal.Web.Requests;

namespace ElbeRix.Portal.Web.Services.CustomProperties
{
    [NcAuthorize]
    public class CustomPropertiesStackService : BaseService
    {
        public CustomPropertiesStackService(ICacheDataProvider cacheDataProvider)
            : base(cacheDataProvider)
        {
        }

        public List<SharedCustomProperty> Get(CustomPropertiesRequest request)
        {
            return WebSession.CurrentFlowSession.EnvironmentCustomProperties;
        }

        public List<SharedCustomUserProperty> Get(CustomUserPropertiesRequest request)
        {
            return WebSession.CurrentFlowSession.EnvironmentCustomUserProperties;
        }
    }
}
