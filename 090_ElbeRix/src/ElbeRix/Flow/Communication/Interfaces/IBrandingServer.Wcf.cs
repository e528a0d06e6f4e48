using System;
using System.Collections.Generic;
using System.ServiceModel;
using Elberix.Flow.Communication.DC.Administration.Branding;

namespace Elberix.Flow.Communication.Interfaces
{
    /// <summary>
    /// Theme and logo services. Every call except GetLogoContent needs a session.
    /// </summary>
    public interface IBrandingServer<TSession> : IFlowServerGateway
    {
        /// <summary>
        /// Gets all themes.
        /// </summary>
        /// <param name="sitting"></param>
        /// <returns></returns>
        FlowServerResponse<List<SharedTheme>> GetThemes(TSession sitting);

        /// <summary>
        /// Saves the theme.
        /// </summary>
        /// <param name="sitting"></param>
        /// <param name="sharedTheme">The shared theme.</param>
        /// <returns></returns>
        FlowServerResponse<bool?> SaveTheme(TSession sitting, SharedTheme sharedTheme);

        /// <summary>
        /// Deletes the theme.
        /// </summary>
        /// <param name="sitting"></param>
        /// <param name="identifier">The identifier.</param>
        /// <returns></returns>
        FlowServerResponse<bool?> DeleteTheme(TSession sitting, Guid identifier);

        /// <summary>
        /// Activates the theme.
        /// </summary>
        /// <param name="sitting"></param>
        /// <param name="identifier">The identifier.</param>
        FlowServerResponse<bool?> ActivateTheme(TSession sitting, Guid identifier);

        /// <summary>
        /// Gets the active theme
        /// </summary>
        /// <returns></returns>
        FlowServerResponse<SharedTheme> GetActiveTheme(TSession sitting);

        /// <summary>
        /// Saves the logo.
        /// </summary>
        /// <param name="sitting"></param>
        /// <param name="sharedLogo">The shared logo.</param>
        /// <returns></returns>
        FlowServerResponse<bool?> SaveLogo(TSession sitting, SharedLogo sharedLogo);

        /// <summary>
        /// Gets the logo.
        /// </summary>
        /// <returns></returns>
        FlowServerResponse<SharedLogo> GetLogo(TSession sitting);

        /// <summary>
        /// Gets the logo content.
        /// </summary>
        /// <param name="streamIoOperation"></param>
        /// <returns></returns>
        FlowServerResponse<bool?> GetLogoContent(Action<System.IO.Stream> streamIoOperation);

        /// <summary>
        /// Deletes the logo.
        /// </summary>
        /// <param name="flowSessionSittingKey"></param>
        /// <param name="identifier">The identifier.</param>
        FlowServerResponse<bool?> DeleteLogo(TSession flowSessionSittingKey, Guid identifier);
    }
}
