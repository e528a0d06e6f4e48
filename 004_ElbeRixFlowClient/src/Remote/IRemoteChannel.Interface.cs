namespace ElbeRix.Flow.Client.Remote
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Threading.Tasks;

    /// <summary>
    /// Disposable channel to one server address; callers own it and must dispose it.
    /// </summary>
    public interface IRemoteChannel : IDisposable
    {
        /// <summary>
        /// Executes GET request for specific API method, with specific parameters. Uses the standard header-based authentication.
        /// </summary>
        /// <param name="apiMethod">Relative path of API method.</param>
        /// <param name="parameters">The request parameters.</param>
        /// <param name="timeoutInSeconds">The specific timeout or null for default.</param>
        /// <returns>Responses of all servers.</returns>
        Task<RemoteResponse> Get(string apiMethod, Dictionary<string, string> parameters, TimeSpan? timeoutInSeconds = null);

        /// <summary>
        /// Executes POST request for specific API method, with specific parameters. Uses the standard header-based authentication.
        /// </summary>
        /// <param name="apiMethod">Relative path of API method.</param>
        /// <param name="parameters">The request parameters.</param>
        /// <param name="writeRequestData">Delegate that writes the request data itself - let's caller control the memory consumption.</param>
        /// <param name="timeoutInSeconds">The specific timeout or null for default.</param>
        /// <returns>Response.</returns>
        Task<RemoteResponse> Post(string apiMethod, Dictionary<string, string> parameters, Func<Stream, Task> writeRequestData, TimeSpan? timeoutInSeconds = null);

        /// <summary>
        /// Gets a value indicating whether the new simplified deserialization shall be used.
        /// </summary>
        bool UseExperimentalDeserialize { get; }

        /// <summary>
        /// Gets the timeout for single machine execution step.
        /// By default is equal to <see cref="FlowServerContact.MachineStepTimeout"/>.
        /// </summary>
        TimeSpan MachineStepTimeout { get; }
    }

    /// <summary>
    /// Result status of a remote call.
    /// </summary>
    public enum ResponseStatus
    {
        OK,
        /// <summary>
        /// For a BasicAuthRequired status, the caller must authenticate first and then repeat the
        /// call.
        /// </summary>
        Failure,

        /// <summary>
        /// Indicates that additional authentication is required before making the call.
        /// </summary>
        BasicAuthRequired,
        Ok = OK,
        Other = Failure,
        AuthenticationErrorDueToChallenge = BasicAuthRequired
    }
}
