/*
 * Supplies the configuration UI for a Flow user and role, optionally as information only, and lets
 * the task UI configurations be replaced.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Elberix.Connector.Service.Core.Areas.Runtime;
using Elberix.Connector.Service.Core.Areas.Miscellaneous.Model;

namespace Elberix.Connector.Service.Core.Areas.Miscellaneous.Repositories;

public interface IUIRepository
{
	Task<UIImplementation> GetConfigurationUI(string flowUser, string flowRole, bool informationOnly, IRequestContext requestContext, CancellationToken cancellationToken);

	/// <summary>
	/// Declared internal, so code outside this assembly cannot call it through the interface.
	/// </summary>
	internal void UpdateConfiguration(List<UITaskConfiguration> configurations);
}
