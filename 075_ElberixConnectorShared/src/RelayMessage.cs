/*
 * Wraps another MessageBase as raw DataContract XML bytes together with a type name. AddMessage
 * fills both fields, and the two GetMessage methods read them back. ToBase64String and
 * FromBase64String move a whole relay as text. ConnectorServiceMessage.GetPayload checks
 * MessageType to unwrap nested relays.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;

namespace Elberix.Connector.Shared
{
	[DataContract(Namespace = Constants.Namespaces.ServiceNamespace, IsReference = true)]
	public class RelayMessage : MessageBase
	{
		[DataMember]
		public Guid ConnectorId { get; set; }
		[DataMember]
		public byte[] Message { get; set; }
		[DataMember]
		public string MessageType { get; set; }
		[DataMember]
		public string Origin { get; set; }

		/// <summary>
		/// Reads Message as T directly and ignores MessageType, so the caller must already know the
		/// inner type.
		/// </summary>
		public T GetMessage<T>(IEnumerable<Type> knownTypes = null) where T : MessageBase
		{
			var serializer = new DataContractSerializer(typeof(T), knownTypes);
			using (var stream = new MemoryStream(Message))
			{
				var obj = serializer.ReadObject(stream);
				return obj as T;
			}
		}

		/// <summary>
		/// Stores the bytes exactly as given and leaves MessageType and CorrelationId unchanged.
		/// The bytes must be DataContract XML for GetMessage to read them.
		/// </summary>
		public void AddMessage(byte[] payload)
		{
			Message = payload;
		}

		/// <summary>
		/// The inner CorrelationId is copied only if this relay has none yet, so an id set earlier
		/// takes precedence. The serializer is built for T, so a payload whose runtime type derives
		/// from T must appear in knownTypes.
		/// </summary>
		public void AddMessage<T>(T payload, IEnumerable<Type> knownTypes = null) where T : MessageBase
		{
			if (CorrelationId == default(Guid))
			{
				CorrelationId = payload.CorrelationId;
			}
			// The assembly-qualified name allows Type.GetType in the non-generic GetMessage to
			// resolve the type from another assembly.
			MessageType = payload.GetType().AssemblyQualifiedName;

			var serializer = new DataContractSerializer(typeof(T), knownTypes);
			using (var stream = new MemoryStream())
			{
				serializer.WriteObject(stream, payload);
				Message = stream.ToArray();
			}
		}

		/// <summary>
		/// Resolves MessageType before reading any bytes. It throws InvalidOperationException if
		/// the type cannot be found or does not derive from MessageBase.
		/// </summary>
		public MessageBase GetMessage(IEnumerable<Type> knownTypes = null)
		{
			var type = Type.GetType(MessageType);
			if (type == null || !typeof(MessageBase).IsAssignableFrom(type))
			{
				throw new InvalidOperationException($"{MessageType} not recognized");
			}

			var serializer = new DataContractSerializer(type, knownTypes);
			using (var stream = new MemoryStream(Message))
			{
				var obj = serializer.ReadObject(stream);
				return obj as MessageBase;
			}
		}

		/// <summary>
		/// Serializes the entire relay, inner bytes included, so FromBase64String with the same
		/// known types restores it.
		/// </summary>
		public string ToBase64String(IEnumerable<Type> knownTypes = null)
		{
			var serializer = new DataContractSerializer(typeof (RelayMessage), knownTypes);
			using (var stream = new MemoryStream())
			{
				serializer.WriteObject(stream, this);
				return Convert.ToBase64String(stream.ToArray());
			}
		}

		public static RelayMessage FromBase64String(string base64String, IEnumerable<Type> knownTypes = null)
		{
			var serializer = new DataContractSerializer(typeof(RelayMessage), knownTypes);
			using (var stream = new MemoryStream(Convert.FromBase64String(base64String)))
			{
				return serializer.ReadObject(stream) as RelayMessage;
			}
		}
	}
}
