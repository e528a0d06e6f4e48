/*
 * Serves the current flow session's environment custom property lists, with the request's type
 * deciding which overload runs and so which list is returned.
 */
using System.Collections.Generic;
using ElbeRix.Flow.Client.Web.DataAccessLayer;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Api;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Interfaces;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Portal.Web.Requests;

namespace ElbeRix.Portal.Web.Services.UserProperties
{
	public class CustomPropertiesStackService : BaseService
	{
		public CustomPropertiesStackService(ICacheDataProvider cacheDataProvider) : base(cacheDataProvider) { }

		/// <summary>
		/// Picked when the request is a CustomPropertiesRequest, and yields the environment's
		/// shared custom properties.
		/// </summary>
		public List<SharedCustomProperty> Get(CustomPropertiesRequest request)
		{
			return WebSession.CurrentFlowSession.EnvironmentCustomProperties;
		}

        /// <summary>
        /// Picked for a CustomUserPropertiesRequest, and yields the environment's custom user
        /// properties instead.
        /// </summary>
        public List<SharedCustomUserProperty> Get(CustomUserPropertiesRequest request)
        {
            return WebSession.CurrentFlowSession.EnvironmentCustomUserProperties;
        }

	}
}
