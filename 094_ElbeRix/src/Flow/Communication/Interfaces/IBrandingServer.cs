/*
 * Declares theme and logo management for a session type chosen by the implementer. Themes can be
 * listed, saved, deleted and activated by Guid, the active theme can be read, and a logo can be
 * stored, read or removed.
 */
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Flow.Communication.DC.Administration.Branding;
using System;
using System.Collections.Generic;
using System.IO;

namespace ElbeRix.Flow.Communication.Interfaces
{
	public interface IBrandingServer<TSession> : IFlowServerGateway
	{
		FlowServerResponse<List<SharedTheme>> GetThemes(TSession sitting, TimeMeasurement measure);
		
		FlowServerResponse<bool?> SaveTheme(TSession sitting, SharedTheme sharedTheme, TimeMeasurement measure);
		
		FlowServerResponse<bool?> DeleteTheme(TSession sitting, Guid identifier, TimeMeasurement measure);
		
		FlowServerResponse<bool?> ActivateTheme(TSession sitting, Guid identifier, TimeMeasurement measure);
		
		FlowServerResponse<SharedTheme> GetActiveTheme(TSession sitting, TimeMeasurement measure);
		
		FlowServerResponse<bool?> SaveLogo(TSession sitting, SharedLogo sharedLogo, TimeMeasurement measure);
		
		FlowServerResponse<SharedLogo> GetLogo(TSession sitting, TimeMeasurement measure);
		
		/// <summary>
		/// Unlike every other member here, it takes no session. The caller passes a delegate that
		/// receives a Stream, and the response itself carries only a bool?.
		/// </summary>
		FlowServerResponse<bool?> GetLogoContent(Action<Stream> streamIoOperation, TimeMeasurement timeMeasurement);
		
		FlowServerResponse<bool?> DeleteLogo(TSession flowSessionSittingKey, Guid identifier, TimeMeasurement measure);
	}
}
