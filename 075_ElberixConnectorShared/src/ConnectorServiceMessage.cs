/*
 * Wraps a MessageBase for transport as an XML data contract. CreateMessage serializes the object
 * with DataContractSerializer and gzips it. Unless the connection is secure or no public key is
 * given, it also encrypts the result with a fresh AES key and IV, and RSA-encrypts that key and IV
 * with the recipient's public key. GetPayload and DeserializePayloadFromStream reverse these
 * steps; the private key is requested only when the payload is encrypted. WriteMessageToStream is
 * the sending end that pairs with DeserializePayloadFromStream.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using System.Xml;

namespace Elberix.Connector.Shared
{
	[DataContract(Namespace = Constants.Namespaces.ServiceNamespace, IsReference = true)]
	public class ConnectorServiceMessage : IExtensibleDataObject
	{
		/// <summary>
		/// Both name forms are needed: CreateMessage records FullName for a RelayMessage payload,
		/// while RelayMessage.AddMessage records the assembly-qualified name, and the relay checks
		/// accept either form.
		/// </summary>
		private static readonly string RelayMessageAssemblyQualifiedTypeName = typeof(RelayMessage).AssemblyQualifiedName;
		private static readonly string RelayMessageTypeName = typeof(RelayMessage).FullName;

		[DataMember]
		public Guid CorrelationId { get; set; }
		[DataMember]
		public byte[] Key { get; set; }
		[DataMember]
		public byte[] IV { get; set; }
		[DataMember]
		public byte[] Payload { get; set; }
		[DataMember]
		public bool PayloadEncrypted { get; set; }
		[DataMember]
		public string PayloadNamespace { get; set; }
		[DataMember]
		public string PayloadType { get; set; }

		public bool PayloadIsRelayMessage => PayloadType == RelayMessageTypeName || PayloadType == RelayMessageAssemblyQualifiedTypeName;

		/// <summary>
		/// Private, so instances come only from CreateMessage or from DataContractSerializer, which
		/// does not run constructors when it reads.
		/// </summary>
		private ConnectorServiceMessage()
		{
		}

		/// <summary>
		/// For a relay payload, the outer RelayMessage is read first. Nested relays are then peeled
		/// off while MessageType still names RelayMessage, and the innermost bytes are read as T.
		/// For example, a relay holding a relay that holds an ErrorResponseMessage passes through
		/// the loop once and returns the ErrorResponseMessage.
		/// </summary>
		public T GetPayload<T>(Func<string> privateKeyFunc, System.Collections.Generic.IEnumerable<System.Type> knownTypes = null) where T : MessageBase
		{
			if (PayloadIsRelayMessage)
			{
				// Materialized once so the same list feeds every serializer built during
				// unwrapping.
				var types = knownTypes?.ToList();
				var relayMessage = DecryptAndUnpackPayload<RelayMessage>(privateKeyFunc, types);
				while (relayMessage.MessageType == RelayMessageTypeName || relayMessage.MessageType == RelayMessageAssemblyQualifiedTypeName)
				{
					relayMessage = relayMessage.GetMessage<RelayMessage>(types);
				}
				return relayMessage.GetMessage<T>(types);
			}

			return DecryptAndUnpackPayload<T>(privateKeyFunc, knownTypes);
		}

		public T GetPayload<T>(string privateKey, System.Collections.Generic.IEnumerable<System.Type> knownTypes = null) where T : MessageBase
		{
			return GetPayload<T>(() => privateKey, knownTypes);
		}

		/// <summary>
		/// Undoes CreateMessage. A plaintext payload is only gunzipped and read. The private key is
		/// fetched only for an encrypted payload, so callers that receive plaintext never need to
		/// supply one.
		/// </summary>
		private T DecryptAndUnpackPayload<T>(Func<string> privateKeyFunc, System.Collections.Generic.IEnumerable<System.Type> knownTypes) where T : MessageBase
		{
			var ser = new DataContractSerializer(typeof (T), knownTypes);
			if (!PayloadEncrypted)
			{
				using (var memoryStream = new MemoryStream(Payload))
				using (var decompressedStream = new GZipStream(memoryStream, CompressionMode.Decompress))
				{
					var msgObj = ser.ReadObject(decompressedStream);
					return msgObj as T;
				}
			}

			var privateKey = privateKeyFunc();

			// Key and IV are decrypted as two separate RSA blobs because CreateMessage encrypts
			// them separately.
			var iv = RSADecrypt(IV, privateKey);
			var key = RSADecrypt(Key, privateKey);

			using (var aesmd = new AesCryptoServiceProvider())
			{
				aesmd.Key = key;
				aesmd.IV = iv;
				// The read chain is the write chain in reverse: ciphertext bytes, then AES
				// decryption, then gunzip, then the XML reader.
				using (var memoryStream = new MemoryStream(Payload))
				using (var cryptoStream = new CryptoStream(memoryStream, aesmd.CreateDecryptor(), CryptoStreamMode.Read))
				using (var zipStream = new GZipStream(cryptoStream, CompressionMode.Decompress))
				{
					var msgObj = ser.ReadObject(zipStream);
					return msgObj as T;
				}
			}
		}

		private T DecryptAndUnpackPayload<T>(string privateKey, System.Collections.Generic.IEnumerable<System.Type> knownTypes) where T : MessageBase
		{
			return DecryptAndUnpackPayload<T>(() => privateKey, knownTypes);
		}

		/// <summary>
		/// A new provider is created on each call and loaded through FromXmlString2. The padding
		/// flag must match RSAEncrypt, which also passes false.
		/// </summary>
		private static byte[] RSADecrypt(byte[] dataToDecrypt, string privateKey)
		{
			using (var RSA = new RSACryptoServiceProvider())
			{
				RSA.FromXmlString2(privateKey);
				return RSA.Decrypt(dataToDecrypt, false);
			}
		}

		private static byte[] RSAEncrypt(byte[] dataToEncrypt, string key)
		{
			using (var RSA = new RSACryptoServiceProvider())
			{
				RSA.FromXmlString2(key);
				return RSA.Encrypt(dataToEncrypt, false);
			}
		}

		/// <summary>
		/// The serializer is built for the runtime type rather than T, so a derived object keeps
		/// its own contract. The runtime type must carry a DataContractAttribute; otherwise
		/// GetCustomAttribute returns null and reading Namespace throws.
		/// </summary>
		public static ConnectorServiceMessage CreateMessage<T>(
			T obj,
			string publicKey,
			bool isSecureConnection,
			System.Collections.Generic.IEnumerable<System.Type> knownTypes = null) where T : MessageBase
		{
			var objType = obj.GetType();

			var msg = new ConnectorServiceMessage
			{
				PayloadNamespace = objType.GetCustomAttribute<DataContractAttribute>().Namespace,
				PayloadType = objType == typeof(RelayMessage) ? objType.FullName : objType.AssemblyQualifiedName,
				CorrelationId = obj.CorrelationId
			};
			var ser = new DataContractSerializer(objType, knownTypes);

			// Encryption is skipped when the transport is already secure, or when the public key
			// is null or whitespace and so cannot wrap the AES key.
			if (isSecureConnection || string.IsNullOrWhiteSpace(publicKey))
			{
				using (var memoryStream = new MemoryStream())
				{
					// The GZipStream is disposed before ToArray so that its final block and footer
					// are written. MemoryStream.ToArray still works after the gzip stream has
					// closed it.
					using (var zipStream = new GZipStream(memoryStream, CompressionMode.Compress))
					{
						ser.WriteObject(zipStream, obj);
					}
					msg.Payload = memoryStream.ToArray();
					msg.PayloadEncrypted = false;
				}
			}
			else
			{
				using (var aesmd = new AesCryptoServiceProvider())
				{
					// A new random key and IV are generated for each message, so no symmetric key
					// is shared between messages.
					aesmd.GenerateKey();
					aesmd.GenerateIV();

					using (var memoryStream = new MemoryStream())
					{
						// Disposing this pair flushes the gzip data and then the CryptoStream's
						// final padded block, before the buffer is copied out.
						using (var cryptoStream = new CryptoStream(memoryStream, aesmd.CreateEncryptor(), CryptoStreamMode.Write))
						using (var zipStream = new GZipStream(cryptoStream, CompressionMode.Compress))
						{
							ser.WriteObject(zipStream, obj);
						}

						// Key and IV travel next to the ciphertext, RSA-encrypted; only the
						// matching private key can recover them.
						msg.IV = RSAEncrypt(aesmd.IV, publicKey);
						msg.Key = RSAEncrypt(aesmd.Key, publicKey);

						msg.Payload = memoryStream.ToArray();
						msg.PayloadEncrypted = true;
					}
				}
			}

			return msg;
		}

		/// <summary>
		/// Reads the outer envelope from the stream and unwraps it through GetPayload. It throws if
		/// the root object is not a ConnectorServiceMessage.
		/// </summary>
		public static T DeserializePayloadFromStream<T>(Stream requestInputStream, Func<string> privateKeyFunc, System.Collections.Generic.IEnumerable<System.Type> knownTypes = null) where T : MessageBase
		{
			var types = knownTypes?.ToList();
			var serializer = new DataContractSerializer(typeof(ConnectorServiceMessage), types);

			var msgObj = serializer.ReadObject(requestInputStream);

			if (!(msgObj is ConnectorServiceMessage msg))
				throw new Exception("Stream did not contain a ConnectorServiceMessage");

			return msg.GetPayload<T>(privateKeyFunc, types);
		}

		public static T DeserializePayloadFromStream<T>(Stream requestInputStream, string privateKey, System.Collections.Generic.IEnumerable<System.Type> knownTypes = null) where T : MessageBase
		{
			return DeserializePayloadFromStream<T>(requestInputStream, () => privateKey, knownTypes);
		}

		/// <summary>
		/// Unlike the generic overloads, this one returns the decompressed and, if needed,
		/// decrypted payload bytes with the correlation id. It does not deserialize the bytes, does
		/// not unwrap relays and uses no known types.
		/// </summary>
		public static Tuple<Guid, byte[]> DeserializePayloadFromStream(Stream requestInputStream, Func<string> privateKeyNeeded)
		{
			var serializer = new DataContractSerializer(typeof(ConnectorServiceMessage));

			var msgObj = serializer.ReadObject(requestInputStream);

			var msg = msgObj as ConnectorServiceMessage;

			if (msg.PayloadEncrypted)
			{
				var privateKey = privateKeyNeeded();

				var iv = RSADecrypt(msg.IV, privateKey);
				var key = RSADecrypt(msg.Key, privateKey);

				using (var aesmd = new AesCryptoServiceProvider())
				{
					aesmd.Key = key;
					aesmd.IV = iv;

					using (var memoryStream = new MemoryStream(msg.Payload))
					using (var cryptoStream = new CryptoStream(memoryStream, aesmd.CreateDecryptor(), CryptoStreamMode.Read))
					using (var zipStream = new GZipStream(cryptoStream, CompressionMode.Decompress))
					using (var resultStream = new MemoryStream())
					{
						// CopyTo drains the whole decrypt-and-gunzip chain, so the returned array
						// holds the complete payload.
						zipStream.CopyTo(resultStream);
						return new Tuple<Guid, byte[]>(msg.CorrelationId, resultStream.ToArray());
					}
				}
			}

			using (var memoryStream = new MemoryStream(msg.Payload))
			using (var zipStream = new GZipStream(memoryStream, CompressionMode.Decompress))
			using (var resultStream = new MemoryStream())
			{
				zipStream.CopyTo(resultStream);
				return new Tuple<Guid, byte[]>(msg.CorrelationId, resultStream.ToArray());
			}
		}

		public static Tuple<Guid, byte[]> DeserializePayloadFromStream(Stream requestInputStream, string privateKey)
		{
			return DeserializePayloadFromStream(requestInputStream, () => privateKey);
		}

		/// <summary>
		/// Builds the envelope with CreateMessage and writes it as XML. Disposing the XmlWriter
		/// flushes it; with default settings CloseOutput is false, so outboundStream stays open for
		/// the caller.
		/// </summary>
		public static void WriteMessageToStream<T>(Stream outboundStream,
			bool isSecureConnection, string publicKey,
			T obj, System.Collections.Generic.IEnumerable<System.Type> knownTypes = null) where T : MessageBase
		{
			var types = knownTypes?.ToList();
			var msg = CreateMessage(obj, publicKey, isSecureConnection, types);

			var ser = new DataContractSerializer(typeof (ConnectorServiceMessage), types);

			using (var writer = XmlWriter.Create(outboundStream))
			{
				ser.WriteObject(writer, msg);
			}
		}


		/// <summary>
		/// Keeps XML elements that this contract does not know, so they survive a read followed by
		/// a write.
		/// </summary>
		public ExtensionDataObject ExtensionData { get; set; }
	}
}
