/*
 * Wraps a metadata service client with an on-disk cache for each connector, stored as
 * gzip-compressed NetDataContractSerializer files. In a typed call, the request captured as the
 * first argument selects a file by its request type. A readable cached response is returned unless
 * the request demands fresh data. Otherwise the wrapped client is called, and any
 * CacheableResponse it returns overwrites the file. Cache errors are swallowed, so the wrapped
 * client is always the fallback.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.Serialization;
using ElbeRix.Flow.ApiConnector.Contracts;
using ElbeRix.Flow.ApiConnector.Contracts.MetadataService;
using ElbeRix.Flow.ApiConnector.WebServiceApi.WcfRuntime;
using ElbeRix.Flow.Connector;

namespace ElbeRix.Flow.ApiConnector
{
    [SuppressMessage("ReSharper", "EmptyGeneralCatchClause")]
	public class WcfMetadataCachingDecorator : IWcfClient<IApiConnectorMetadataService>
	{
		public WcfMetadataCachingDecorator(IWcfClient<IApiConnectorMetadataService> metadataService,
		    IFlowConnector connector, string connectorName, Guid? connectorId)
		{
			this.metadataService = metadataService;

            // The cache folder is named after the connector id when one is given, and otherwise
            // after connectorName.
            cachePath = GetPathToStorage(connector, connectorId.HasValue ? connectorId.Value.ToString() : connectorName);

            // The folder is created here so that SaveToCache only has to create files.
            if ( !Directory.Exists(cachePath))
                Directory.CreateDirectory(cachePath);
		}

	    private static string GetPathToStorage(IFlowConnector connector, string connectorName)
	    {
	        // Only the part after the first ␝ names the folder, so "A␝B␝C" gives "B"; a name
	        // without ␝ is used whole.
	        var name = connectorName.Contains("␝") ? connectorName.Split('␝')[1] : connectorName;

            // The result is
            // LocalApplicationData\ElbeRix\Connectors\<connector.ToString()>\Cache\<name>.
            return Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "ElbeRix", "Connectors", connector.ToString()), "Cache", name);
	    }

		public void Dispose()
		{
			metadataService.Dispose();
		}

		[SuppressMessage("ReSharper", "EmptyGeneralCatchClause")]
		public void Call(Expression<Action<IApiConnectorMetadataService>> codeBlock)
		{
            // Calls that return nothing are passed straight through, because there is no result to
            // store.
            metadataService.Call(codeBlock);
		}

		[SuppressMessage("ReSharper", "EmptyGeneralCatchClause")]
		public TResult Call<TResult>(Expression<Func<IApiConnectorMetadataService, TResult>> codeBlock) where TResult : class
		{
		    // This value remains the save path when no request could be read from the expression.
		    var cachePath = "dummy";

		    try
		    {
		        var methodCallExpression = codeBlock.Body as MethodCallExpression;
		        if (methodCallExpression != null)
		        {
		            // This expects the first argument to be a member access on a captured
		            // variable; any other shape throws an invalid cast, which the catch below
		            // absorbs, and the call then proceeds uncached.
		            var request = ExtractRequest((MemberExpression) methodCallExpression.Arguments[0]);
		            cachePath = GetCachePath(request);
		            // When NonCachedDataRequired is set, the service is called even though a file
		            // exists, and the fresh result still overwrites the file.
		            if (HasCache(request) && !request.NonCachedDataRequired)
		            {
		                // The value is null if loading failed or if the cached type is not
		                // TResult, and either case falls through to the service.
		                var cached = LoadFromCache<CacheableResponse>(cachePath) as TResult;
		                if (cached != null)
		                    return cached;
		            }
		        }
		    }
		    catch
		    {
		    }

            // Exceptions from the wrapped client are not caught here and reach the caller.
            var result = metadataService.Call(codeBlock);

		    var cacheable = result as CacheableResponse;
		    if (cacheable != null)
		        SaveToCache(cacheable, cachePath);

		    return result;
		}

		[SuppressMessage("ReSharper", "EmptyGeneralCatchClause")]
		private static T LoadFromCache<T>(string path) where T : CacheableResponse
		{
		    var serializer = new NetDataContractSerializer();

		    try
		    {
		        using (var fileStream = File.OpenRead(path))
		        {
		            using (var gzip = new GZipStream(fileStream, CompressionMode.Decompress))
		            {
		                var loaded = serializer.ReadObject(gzip) as T;
		                if (loaded != null)
		                {
		                    // This flag lets callers tell that the response came from disk.
		                    loaded.AnyDataCached = true;
		                    return loaded;
		                }
		            }
		        }
		    }
		    catch
		    {
				// An unreadable file is deleted so that the next call fetches the data again and
				// rewrites it; errors from the delete are ignored.
				try
				{
				    File.Delete(path);
				}
				catch
				{
				}
		    }

		    return null;
		}

		[SuppressMessage("ReSharper", "EmptyGeneralCatchClause")]
		private static void SaveToCache<T>(T objectToSave, string path) where T : CacheableResponse
		{
			try
			{
				// FileMode.Create truncates an existing file, and FileShare.None blocks other
				// readers while the write is in progress.
				using (var fileStream = new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.None))
				{
				    using (var gzip = new GZipStream(fileStream, CompressionMode.Compress))
				    {
				        var serializer = new NetDataContractSerializer();
				        serializer.WriteObject(gzip, objectToSave);
				    }
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// For a lambda that captures a local, the member's Expression is a constant holding the
		/// closure object, so the value is read from that instance; otherwise it is read from the
		/// declaring type, which only works for static members.
		/// </summary>
		private static GetCachableDataRequest ExtractRequest(MemberExpression memberExpression)
		{
			var type = memberExpression.Member.DeclaringType;
			var target = (object) memberExpression.Member.DeclaringType;

			var constant = memberExpression.Expression as ConstantExpression;
			if (constant != null)
			{
				type = constant.Type;
				target = constant.Value;
			}

			// Single throws if no field or property has this name, or if more than one does.
			var member = type.GetMember(memberExpression.Member.Name, MemberTypes.Field | MemberTypes.Property,
				BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Single();

			if (member.MemberType == MemberTypes.Field)
				return ((FieldInfo) member).GetValue(target) as GetCachableDataRequest;

			var propertyMethod = ((PropertyInfo) member).GetGetMethod(true);
			return propertyMethod.Invoke(target, null) as GetCachableDataRequest;
		}

		/// <summary>
		/// Maps each request type to a file in this connector's folder, so a GetChildNodesRequest
		/// for node "X" gives "X.GetChildNodes.nccmc"; any other request type gives null.
		/// </summary>
		private string GetCachePath(GetCachableDataRequest request)
		{
			if (request is GetRootNodesRequest)
				return Path.Combine(cachePath, "GetRootNodes" + cacheFileExtension);

			var childNodesRequest = request as GetChildNodesRequest;
			if (childNodesRequest != null)
				return Path.Combine(cachePath, childNodesRequest.ApiTreeNode.Identifier + ".GetChildNodes" + cacheFileExtension);

			var operationRequest = request as GetOperationsRequest;
			if (operationRequest != null)
				return Path.Combine(cachePath, operationRequest.ApiTreeNode.Identifier + ".GetOperations" + cacheFileExtension);

			var parameterRequest = request as GetParametersRequest;
			if (parameterRequest != null)
				return Path.Combine(cachePath, parameterRequest.Operation.GetGlobalIdentifier() + ".GetParameters" + cacheFileExtension);

			return null;
		}

		public bool HasCache(GetCachableDataRequest request)
		{
			// File.Exists returns false for a null path, so unknown request types are never served
			// from the cache.
			return File.Exists(GetCachePath(request));
		}

		private readonly IWcfClient<IApiConnectorMetadataService> metadataService;
		private readonly string cachePath;
		private readonly string cacheFileExtension = ".nccmc"; //ElbeRix Connector Metadata Cache
	}
}
