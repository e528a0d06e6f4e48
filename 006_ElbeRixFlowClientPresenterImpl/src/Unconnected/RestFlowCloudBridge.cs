/*
 * Resolves a PIN to a server address by posting it to a fixed lookup endpoint and reading a server
 * URL from the JSON reply. Every failure comes back as a FlowCloudError rather than an exception:
 * a PIN with non-digits, a non-success status, a missing or invalid URL, or anything thrown.
 * HomeResponse gives the reply the shape Result.ServerUrl.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using ElbeRix.Flow.Client.Presenter.Cloud;
using ElbeRix.Flow.Client.Presenter.Values;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Impl.Unconnected
{
	public class RestFlowCloudBridge : IFlowCloudService
	{
		public class HomeResponse
		{
			public HomeResult? Result { get; set; }

			public class HomeResult
			{
				public string? ServerUrl { get; set; }
			}
		}

		private readonly HttpClient _client;
		private const string CheckPinUrl  = "https://pin-lookup.example/directory/GetServerAddress";
		private readonly ISerializer _serializer;
		private readonly IExceptionCaughtLogger _caughtLogger;

		public RestFlowCloudBridge(ISerializer serializer, HttpMessageHandler messageHandler, IExceptionCaughtLogger caughtLogger)
		{
			_serializer = serializer;
			_caughtLogger = caughtLogger;
			_client = new HttpClient(messageHandler);
		}

		public async Task<IEither<FlowServerAddress, FlowCloudError>> GetAddressByPin(string pin)
		{
			// Spaces are removed before the check, so "12 34" passes. An empty or all-space PIN
			// also passes, because All over no characters is true.
			if (!pin.Replace(" ", "").Trim().All(char.IsNumber))
			{
				return new Either<FlowServerAddress, FlowCloudError>(new FlowCloudError("Invalid PIN."));
			}

			try
			{
				// The cleaned PIN is concatenated into the JSON body: "12 34" sends {"PineCode":
				// "1234" }.
				var httpResponseMessage = await _client.PostAsync(CheckPinUrl, new StringContent("{\"PineCode\": \"" + pin.Replace(" ", "").Trim() + "\" }", Encoding.UTF8, "application/json"));
				if (!httpResponseMessage.IsSuccessStatusCode)
				{
					return new Either<FlowServerAddress, FlowCloudError>(new FlowCloudError("No valid address found for PIN."));
				}
				var content = await httpResponseMessage.Content.ReadAsStringAsync();
				var homeResponse = _serializer.Deserialize<HomeResponse>(content);
				// A null deserialisation result or a missing Result gives null, which the check
				// below turns into an error.
				var serverUrl = homeResponse?.Result?.ServerUrl;
				if (string.IsNullOrEmpty(serverUrl) || !FlowServerAddress.IsValid(serverUrl))
				{
					return new Either<FlowServerAddress, FlowCloudError>(new FlowCloudError("No valid address found for PIN."));
				}
				return new Either<FlowServerAddress, FlowCloudError>(new FlowServerAddress(serverUrl));
			}
			catch (Exception e)
			{
				// The exception is logged, and the caller gets the same message as for a failed
				// lookup.
				_caughtLogger.Caught(e);
				return new Either<FlowServerAddress, FlowCloudError>(new FlowCloudError("No valid address found for PIN."));
			}
		}
	}
}
