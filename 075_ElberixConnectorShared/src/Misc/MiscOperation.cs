namespace Elberix.Connector.Shared.Misc
{
	/// <summary>
	/// The kind of work a <see cref="MiscOperationRequestMessage"/> carries, one per request type.
	/// </summary>
	public enum MiscOperation
	{
		Unknown = 0,
		GetServiceStatus,
		GetManagementUI,
		GetTaskUI,
		GetConfigurationUI,
		GetConfigurationUIInformation,
		TestCredentials,
		TaskMigration,
		GetHealthChecks,
		HealthCheck,
		GetConnectorServiceInformation
	}
}
