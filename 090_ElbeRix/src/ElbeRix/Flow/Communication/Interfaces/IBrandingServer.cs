/*
 * Declares asynchronous theme and logo operations for a flow server gateway, each result wrapped
 * in a FlowServerResponse. Deleting and activating a theme are addressed by its Guid identifier,
 * and the active theme has its own getter alongside the full list.
 */
using ElbeRix.Flow.Communication.DC.Administration.Branding;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Communication.Interfaces
{
    public interface IBrandingServer<in TSession> : IFlowServerGateway
    {
        Task<FlowServerResponse<List<SharedTheme>>> GetThemes(TSession sitting);
        Task<FlowServerResponse<bool?>> SaveTheme(TSession sitting, SharedTheme sharedTheme);
        Task<FlowServerResponse<bool?>> DeleteTheme(TSession sitting, Guid identifier);
        Task<FlowServerResponse<bool?>> ActivateTheme(TSession sitting, Guid identifier);
        Task<FlowServerResponse<SharedTheme>> GetActiveTheme(TSession sitting);


        Task<FlowServerResponse<bool?>> SaveLogo(TSession sitting, SharedLogo sharedLogo);
        Task<FlowServerResponse<SharedLogo>> GetLogo(TSession sitting);
        /// <summary>
        /// This is the only member here without a session; the logo content is delivered to the
        /// supplied callback as a Stream rather than being returned.
        /// </summary>
        Task<FlowServerResponse<bool?>> GetLogoContent(Action<Stream> streamIoOperation);
        Task<FlowServerResponse<bool?>> DeleteLogo(TSession flowSessionSittingKey, Guid identifier);
    }
}
