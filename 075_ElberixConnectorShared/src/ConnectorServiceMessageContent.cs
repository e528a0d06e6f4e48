/*
 * Adapts a MessageBase into HttpContent whose body is the ConnectorServiceMessage XML, produced
 * only when HttpClient asks for the content stream.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace Elberix.Connector.Shared
{
	public class ConnectorServiceMessageContent : HttpContent
	{
		private readonly MessageBase message;
		private readonly bool isSecureConnection;
		private readonly string publicKey;
		private readonly IEnumerable<Type> knownTypes;

		public ConnectorServiceMessageContent(MessageBase message, bool isSecureConnection, string publicKey, IEnumerable<Type> knownTypes = null)
		{
			this.message = message;
			this.isSecureConnection = isSecureConnection;
			this.publicKey = publicKey;
			this.knownTypes = knownTypes;
			Headers.ContentType = new MediaTypeHeaderValue("application/xml");
		}

		/// <summary>
		/// Runs the synchronous serialization, compression and encryption on a thread-pool thread,
		/// writing straight into the transport stream.
		/// </summary>
		protected override async Task SerializeToStreamAsync(Stream stream, TransportContext context)
		{
			await Task.Run(() => ConnectorServiceMessage.WriteMessageToStream(stream, isSecureConnection, publicKey, message, knownTypes))
				.ConfigureAwait(false);
		}

		/// <summary>
		/// The size is unknown until serialization runs, so returning false tells HttpClient not to
		/// expect a precomputed Content-Length.
		/// </summary>
		protected override bool TryComputeLength(out long length)
		{
			length = -1L;
			return false;
		}
	}
}
