/*
 * Enumerates the kinds of root output a connector task editor reports.
 */
namespace ElbeRix.Flow.Connector.UI
{
	public enum FlowConnectorOutputType
	{
		None,
		Simple,
		Record,
		Table,
	}
}
