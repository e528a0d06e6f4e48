/*
 * Answers a features request with the list held in a read-only field, which starts empty and is
 * never changed.
 */
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Requests;
using NServiceKit.ServiceInterface;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Api
{
	public class FeaturesStackService : Service
	{
		public IEnumerable<string> Get(FeaturesRequest featuresRequest)
		{
			return features;
		}

	    private readonly IEnumerable<string> features = Enumerable.Empty<string>();
	}
}
