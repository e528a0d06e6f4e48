/*
 * Turns a typed service call, written as a lambda over T, into an encrypted HTTP post to Flow and
 * returns the deserialized reply. Call reads the request object out of the lambda's first argument
 * by reflection in ExtractRequest, then picks a remote method name from the request's runtime
 * type. It hands the request to RemoteConnectorService.GetMetadata, which posts it with the
 * sitting key and the optional connector type and id. The request is serialized and encrypted with
 * the ApiConnector shared secret, and the base64 reply is decrypted and deserialized with the same
 * secret. While reading the reply, each type it names is checked by ContractTypesBinder and
 * refused unless IsContractType admits it.
 */
using System;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading.Tasks;

using ElbeRix.Cryptography;
using ElbeRix.Flow.ApiConnector.Contracts.GeneratorService;
using ElbeRix.Flow.ApiConnector.Contracts.MetadataService;
using ElbeRix.Flow.Client;
using ElbeRix.Flow.Client.Remote;
using ElbeRix.Flow.Communication;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.ApiConnector.WebServiceApi.WcfRuntime
{
	public class ASHXClient<T> : IWcfClient<T>
	{
		private readonly IFlowSession clientFlowSession;
		private readonly string connectorType;
		/// <summary>
		/// Optional connector identity that is passed to every RemoteConnectorService; the
		/// session-only constructor leaves both unset, so no CONNECTOR_TYPE or CONNECTOR_ID
		/// parameter is posted.
		/// </summary>
		private readonly Guid? connectorId;

		public ASHXClient(IFlowSession clientFlowSession, string connectorType, Guid? connectorId)
		{
			this.clientFlowSession = clientFlowSession;
			this.connectorType = connectorType;
			this.connectorId = connectorId;
		}
		public ASHXClient(IFlowSession clientFlowSession)
		{
			this.clientFlowSession = clientFlowSession;
		}

		public void Call(Expression<Action<T>> codeBlock)
		{
		}

		 /// <summary>
        /// Hack to make the rest connector work the very same way as the wcf connectors.
        /// Rebuilds a REST request from the supplied expression and sends it to Flow via
        /// a ASHX class (ConnectorGeneratorService or ConnectorMetadataService).
        /// </summary>
        public TResult Call<TResult>(Expression<Func<T, TResult>> codeBlock) where TResult : class
		{
			// Only a lambda whose body is a method call, such as c => c.GetRootNodes(req), is
			// handled; any other body falls through to the null return.
			if (codeBlock.Body is MethodCallExpression mCall)
			{
                // A new RemoteConnectorService is built on each call, on a fresh remote channel
                // from the session's FlowClient.
                var remoteConnectorService = new RemoteConnectorService(this.clientFlowSession.FlowClient.CreateRemoteChannel(), this.clientFlowSession.FlowClient.Serializer, this.connectorType, this.connectorId);

				// Requires the call's first argument to be a member access, such as a captured
				// local or a field; a literal or nested call like c.GetRootNodes(new
				// GetRootNodesRequest()) makes this cast throw InvalidCastException.
				var complexVariableExpression = (MemberExpression)mCall.Arguments[0];
				var request = ExtractRequest(complexVariableExpression);

				// The request's runtime type alone selects the Flow method name; metadata requests
				// map to ConnectorMetadata* names and compile or generate requests to
				// ConnectorGenerator* names, all sent through the same GetMetadata post.
				switch (request)
				{
					case GetRootNodesRequest rootNodesRequest:
						return remoteConnectorService.GetMetadata<GetRootNodesRequest, TResult>(this.clientFlowSession.SittingKey, "ConnectorMetadataGetRootNodes", rootNodesRequest);
					case GetChildNodesRequest childNodesRequest:
						return remoteConnectorService.GetMetadata<GetChildNodesRequest, TResult>(this.clientFlowSession.SittingKey, "ConnectorMetadataGetChildNodes", childNodesRequest);
					case GetOperationsRequest operationsRequest:
						return remoteConnectorService.GetMetadata<GetOperationsRequest, TResult>(this.clientFlowSession.SittingKey, "ConnectorMetadataGetOperations", operationsRequest);
					case GetParametersRequest parametersRequest:
						return remoteConnectorService.GetMetadata<GetParametersRequest, TResult>(this.clientFlowSession.SittingKey, "ConnectorMetadataGetParameters", parametersRequest);
					case ProjectCompilationRequest projectCompilationRequest:
						return remoteConnectorService.GetMetadata<ProjectCompilationRequest, TResult>(this.clientFlowSession.SittingKey, "ConnectorGeneratorCompileProject", projectCompilationRequest);
					case RestServiceConnectorGeneratorRequest restServiceConnectorGeneratorRequest:
						return remoteConnectorService.GetMetadata<RestServiceConnectorGeneratorRequest, TResult>(this.clientFlowSession.SittingKey, "ConnectorGeneratorGenerateAndInstallRestConnector", restServiceConnectorGeneratorRequest);
					case WebServiceConnectorGeneratorRequest webServiceConnectorGeneratorRequest:
						return remoteConnectorService.GetMetadata<WebServiceConnectorGeneratorRequest, TResult>(this.clientFlowSession.SittingKey, "ConnectorGeneratorGenerateAndInstallWebServiceConnector", webServiceConnectorGeneratorRequest);
				}

			}
			// Reached for a non-call body or for a request type that none of the cases match.
			return null;
		}

        /// <summary>
        /// Extract what to send to Flow (Service used and request)
        /// </summary>
        /// <param name="memberExpression">The MemberExpression, which contains info about the request</param>
        private static object ExtractRequest(MemberExpression memberExpression)
        {
            // Defaults for a static member: the lookup type is the declaring type, and the target
            // is only a placeholder, since static field reads and getters ignore the instance.
            var type = memberExpression.Member.DeclaringType;
            object target = memberExpression.Member.DeclaringType;

            // A captured local appears as a field on a closure object wrapped in a
            // ConstantExpression, so the lookup switches to the closure's type and reads from the
            // closure instance.
            if (memberExpression.Expression is ConstantExpression constantExpression)
            {
                type = constantExpression.Type;
                target = constantExpression.Value;
            }

            // Single throws if no field or property with this name exists, or if more than one
            // matches.
            var member = type.GetMember(
                    memberExpression.Member.Name,
                    MemberTypes.Field |
                    MemberTypes.Property,
                    BindingFlags.Instance |
                    BindingFlags.Public |
                    BindingFlags.NonPublic |
                    BindingFlags.Static)
                .Single();

            if (member.MemberType == MemberTypes.Field) return ((FieldInfo)member).GetValue(target);

            var propertyInfo = (PropertyInfo)member;
            // Passing true also returns a non-public getter, matching the NonPublic binding flag
            // used in the lookup.
            var getMethodInfo = propertyInfo.GetGetMethod(true);

            return getMethodInfo.Invoke(target, null);
        }



		public void Dispose() { }
	}


    /// <summary>
    /// Used to communicate via HTTPS (Request/Response) with Flow <see cref="FlowClient"/>.
    /// </summary>
    internal class RemoteConnectorService : RemoteBase
	{
		private readonly string connectorType;
		private readonly Guid? connectorId;

		public RemoteConnectorService(IRemoteChannel remoteChannel,
			ISerializer serializer, string connectorType, Guid? connectorId)
			: base(remoteChannel, serializer,
				new NullDiagnosticConfiguration())
		{
			this.connectorType = connectorType;
			this.connectorId = connectorId;
		}


		public TUResponse GetMetadata<T, TUResponse>(Guid sitting, string method, T request)
			where TUResponse : class
		{

			// Flow answers in NetDataContractSerializer XML; the binder refuses the types a
			// contract response never holds.
			NetDataContractSerializer serializer = new NetDataContractSerializer { Binder = new ContractTypesBinder() };

			// SITTING_KEY is always sent, in short-guid form; the connector keys are added only
			// when set.
			var parameters = new System.Collections.Generic.Dictionary<string, string>
			{
				{ "SITTING_KEY", sitting.ToShortGuid() },
			};
			if (!string.IsNullOrWhiteSpace(this.connectorType))
			{
				parameters.Add("CONNECTOR_TYPE", this.connectorType);
			}
			if (this.connectorId != null)
			{
				parameters.Add("CONNECTOR_ID", this.connectorId.Value.ToString());
			}

			// Blocks the calling thread until Post completes; GetAwaiter().GetResult rethrows the
			// original exception instead of wrapping it in an AggregateException.
			FlowServerResponse<string> response = Task.Run<FlowServerResponse<string>>(
				() => Post<string>(method, parameters, stream =>
				{
					// The request is serialized straight into the stream handed out by
					// EncryptStream, so only its encrypted form is posted; the reply is decrypted
					// with the same secret further down.
					Crypto.EncryptStream(Crypto.GetSharedSecret(Crypto.SharedSecret.ApiConnector), stream, stream1 => serializer.Serialize(stream1, request), true, false);
					return Task.CompletedTask;
				})
			).GetAwaiter().GetResult();

			// A failed server response becomes a plain Exception carrying only the failure's
			// detail text.
			if (response.IsFailure)
			{
				throw new Exception(response.Failure.DetailText);
			}

			// The result string is the base64 form of the encrypted reply, decoded into memory
			// before decryption.
			var inStream = new MemoryStream(Convert.FromBase64String(response.Result));

			try
			{
				TUResponse toReturn = null;
				// The as cast yields null when the deserialized object is of another type, so
				// callers get null rather than an InvalidCastException.
				Crypto.DecryptStream(Crypto.GetSharedSecret(Crypto.SharedSecret.ApiConnector), inStream, stream => { toReturn = serializer.Deserialize(stream) as TUResponse ; }, true, true);

				return toReturn;
			}
			finally
			{
				// Runs even when decryption or deserialization throws, so the buffer is always
				// released.
				inStream?.Dispose();
			}
		}
	}

	/// <summary>
	/// Admits the types of the ElbeRix assemblies, the framework's plain data types, and arrays
	/// and collections of them; any other type a message names is refused.
	/// </summary>
	internal sealed class ContractTypesBinder : SerializationBinder
	{
		/// <summary>
		/// Generic entries are open definitions so that closed types such as List&lt;Guid&gt; pass
		/// the definition check in IsContractType.
		/// </summary>
		private static readonly Type[] FrameworkTypes =
		{
			typeof(string), typeof(decimal), typeof(DateTime), typeof(DateTimeOffset), typeof(TimeSpan), typeof(Guid),
			typeof(Version), typeof(Uri), typeof(System.CodeDom.Compiler.CompilerError), typeof(System.Collections.Generic.List<>),
			typeof(System.Collections.Generic.Dictionary<,>), typeof(System.Collections.Generic.KeyValuePair<,>), typeof(Nullable<>)
		};

		/// <summary>
		/// Throwing here aborts deserialization, so a reply naming an unknown or unlisted type
		/// fails as a whole; Assembly.Load can also throw if the named assembly cannot be loaded.
		/// </summary>
		public override Type BindToType(string assemblyName, string typeName)
		{
			// "0" stands for mscorlib in this serializer's output.
			var type = (assemblyName == "0" ? typeof(int).Assembly : Assembly.Load(assemblyName)).GetType(typeName, false);
			if (type == null || !IsContractType(type))
				throw new SerializationException("Unexpected type in the message: " + typeName);
			return type;
		}

		private static bool IsContractType(Type type)
		{
			// Arrays are judged by their element type, recursively: int[][] checks int[], which
			// checks int.
			if (type.IsArray)
				return IsContractType(type.GetElementType());
			// A closed generic passes only if its definition and every argument pass;
			// Dictionary<string, Guid> is admitted, while List<object> is refused because object
			// is not primitive, not listed, and not from an ElbeRix assembly.
			if (type.IsGenericType && !type.IsGenericTypeDefinition)
				return IsContractType(type.GetGenericTypeDefinition()) && type.GetGenericArguments().All(IsContractType);
			// Admitted are primitives, enums, the listed types, and any type whose assembly simple
			// name starts with "ElbeRix", compared case-insensitively.
			return type.IsPrimitive || type.IsEnum || FrameworkTypes.Contains(type)
				|| type.Assembly.GetName().Name.StartsWith("ElbeRix", StringComparison.OrdinalIgnoreCase);
		}
	}
}
