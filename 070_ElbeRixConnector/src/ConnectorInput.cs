/*
 * Carries one message into a connector: the data trinket, its contract, headers, session id and
 * hosting server. Omitted arguments get defaults, so Data, Contract and MessageHeaders are
 * non-null after construction, while SessionId and HostingServer stay fixed once set.
 */
using System.Collections.Generic;
using ElbeRix.Connector.Contracts;
using ElbeRix.Connector.Data;

namespace ElbeRix.Connector
{
	public class ConnectorInput
	{
		public ConnectorInput(Trinket data = null, IDictionary<string, string> messageHeaders = null,
			Contract contract = null, string sessionId = null, object hostingServer = null)
		{
			SessionId = sessionId;
			MessageHeaders = messageHeaders ?? new Dictionary<string, string>();
			Data = data ?? new RecordTrinket();
			Contract = contract ?? new UnspecifiedContract();
			HostingServer = hostingServer;
		}

		public Trinket Data { get; set; }
		public Contract Contract { get; set; }
		public IDictionary<string, string> MessageHeaders { get; set; }
		public string SessionId { get; private set; }
		public object HostingServer { get; private set; }
	}
}
