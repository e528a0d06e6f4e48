/*
 * Names partner endpoint kinds, mostly as request and response pairs, numbered from zero in
 * declared order, so an insertion shifts later values.
 */
namespace Elberix.Connector.Service.Core.Areas.Partner.Model;

public enum EndpointKind : System.Int32
{
	Register,
	Unregister,

	RemoteConfigurationChangeRequest,
	RemoteConfigurationChangeResponse,
	
	ConfigurationChanged,
	
	MetadataRequested,
	MetadataResponse,
	
	ExecutionRequested,
	ExecutionResponse,
	
	MiscellaneousRequested,
	MiscellaneousResponse,
	
	RelayRequested,
	RelayResponse
}
