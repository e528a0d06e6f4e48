/*
 * Lets a type turn itself into a SimletRequest and a SimletResponse.
 */
using System.Net.Http;

namespace Elberix.Connector.Service.Core.Areas.HttpCommunicationLog.SimletGenerator;

public interface ICanBeSimlet
{
	SimletRequest ToSimletRequest();
	SimletResponse ToSimletResponse();
}
