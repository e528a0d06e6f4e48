/*
 * Wraps the remote pin code client for one address. It looks up a server address by pin code,
 * checks that the pin service is online, and fetches a server's pin. Each method catches
 * exceptions. The two lookups return them as failure responses, and the online check returns
 * false.
 */
namespace ElbeRix.Flow.Home.Client.PinCode
{
    using Microsoft.Extensions.Logging;
    using Elberix.FlowHome.Flow.Contract.Communication;
    using Elberix.FlowHome.Flow.Contract.Communication.Dto.PineCode;
    using System;

    public class RemotePineCodeWrapper
    {
        private FlowHomeRemotePineCode FlowHomeRemotePineCode { get; }
        private ILogger Logger { get; }

        public RemotePineCodeWrapper(string flowHomeAddress, ILogger logger)
        {
            this.Logger = logger;
            this.FlowHomeRemotePineCode = new FlowHomeRemotePineCode(flowHomeAddress, logger);
        }

        public FlowHomeResponse<FlowHomeServerAddressResponse> GetServerAddress(string pineCode)
        {
            try
            {
                // Spaces are removed before trimming, so "12 34 56" becomes "123456". A null pin
                // code throws here and comes back as a failure.
                var response = this.FlowHomeRemotePineCode.GetServerAddress(new FlowHomeServerAddressRequest { PineCode = pineCode.Replace(" ", "").Trim() });
                // A successful response with no server URL counts as "not found". The message
                // shows the pin code as the caller typed it, not the cleaned one.
                if (response.IsSuccess && string.IsNullOrEmpty(response.Result.ServerUrl))
                    return new FlowHomeResponse<FlowHomeServerAddressResponse>(new FlowHomeFailure("No server found with pin code: " + pineCode));

                return response;
            }
            catch (Exception e)
            {
                // Only the exception message is logged, not the stack trace.
                this.Logger.LogError("GetServerAddress - " + e.Message);
                return new FlowHomeResponse<FlowHomeServerAddressResponse>(new FlowHomeFailure(e.Message));
            }
        }

        public bool IsPineCodeServiceOnline()
        {
            try
            {
                var response = this.FlowHomeRemotePineCode.IsPineCodeServiceOnline(new FlowHomeIsPinServiceOnlineRequest());
                // Any exception, including one from reading Result, ends in the catch and reports
                // the service as offline.
                return response.Result.IsOnline;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public FlowHomeResponse<FlowHomeServerPinResponse> GetServerPin(string serverAddress, bool explicitPinCodeException)
        {
            try
            {
                return this.FlowHomeRemotePineCode.GetServerPin(new FlowHomeServerPinRequest { ServerAddress = serverAddress });
            }
            catch (Exception e)
            {
                this.Logger.LogError("GetServerPin - " + e.Message);
                // When explicitPinCodeException is false, the caller gets "N/A" instead of the
                // exception text. The full message is still logged above.
                return new FlowHomeResponse<FlowHomeServerPinResponse>(new FlowHomeFailure(explicitPinCodeException ? e.Message : "N/A"));
            }
        }
    }
}
