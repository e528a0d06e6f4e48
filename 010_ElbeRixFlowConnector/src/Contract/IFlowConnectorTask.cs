/*
 * A connector task's contract: the task writes itself back to XML, reports its parameter
 * templates, output variable and configuration errors against a variable space, answers searches,
 * names the authorization it needs, and runs asynchronously to turn named input trinkets into one
 * result trinket, with the user's credentials, the granted authorizations and the services it may
 * pack or build tables with.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Xml.Linq;
using ElbeRix.Flow.Connector.TaskAuthorization;
using ElbeRix.Flow.Engine.Model.Machine;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Framework.Search;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Connector
{
	/// <summary>
	/// One configured connector task: the designer checks and searches it, the Flow server executes it
	/// with the trinkets its parameters name.
	/// </summary>
	public interface IFlowConnectorTask
	{
		XElement ToXml();

		bool IsReversible { get; }

		Task<IEnumerable<TaskParameterTemplate>> GetParameterTemplates(IVariableSpace variableSpace);

		WorkflowVariable GetOutputVariable(string targetName);

		IEnumerable<TaskConfigurationError> FindErrors(IVariableSpace variableSpace);

		/// <summary>
		/// Try pattern: the bool tells whether the task matched the condition, and searchMatch
		/// carries that match.
		/// </summary>
		bool TrySearch(SearchCondition searchCondition, out SearchMatch searchMatch);

		/// <summary>
		/// configuration defaults to null, so callers may ask without giving any authorization
		/// settings.
		/// </summary>
		IAuthorizationRequirements GetTaskAuthorizationRequirements(IAuthorizationConfiguration configuration = null);

		Task<Trinket> Execute(IReadOnlyDictionary<string, Trinket> input, string userName, string password, IEnumerable<ITaskAuthorization> taskAuthorizations,
			ITreasurer treasurer, IPackingKit packingKit, ITableTrinketFactory tableFactory, TimeMeasurement timeMeasurement);
	}
}
