/*
 * Returns the applicable feature flags synchronously, taking no partner, configuration or
 * cancellation token, unlike the async feature flag service.
 */
using Elberix.Connector.Service.Core.Areas.FeatureControl.Model;
using System.Collections.Generic;
using Microsoft.Extensions.Logging;
using Elberix.Connector.Service.Core.Areas.Partner;
using Elberix.Connector.Service.Core.Areas.Partner.Model;

namespace Elberix.Connector.Service.Core.Areas.FeatureControl.Services
{
	public interface IFeatureFlagProvider
	{
		List<FeatureFlag> GetApplicableFeatureFlags() ;
	}
}
