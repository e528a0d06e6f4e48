/*
 * Declares environment configuration calls for a session type chosen by the implementer. They
 * manage languages, read customer and home information, and check, read and update licence data.
 * Each call returns a FlowServerResponse and takes the caller's TimeMeasurement.
 */
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Communication.DC.Environment;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.Interfaces
{
	public interface IEnvironmentConfigurationServer<TSession> : IFlowServerGateway
	{
		FlowServerResponse<List<SharedLanguage>> GetLanguages(TSession session, TimeMeasurement timeMeasurement);

		FlowServerResponse<bool?> SaveLanguage(TSession session, SharedLanguage language, TimeMeasurement timeMeasurement);

		/// <summary>
		/// Languages are removed by their code string, not by the SharedLanguage object that
		/// SaveLanguage takes.
		/// </summary>
		FlowServerResponse<bool?> RemoveLanguage(TSession session, string code, TimeMeasurement timeMeasurement);

		FlowServerResponse<SharedCustomerExtendedInfo> GetCustomerExtendedInfo(TSession sitting, TimeMeasurement timeMeasurement);

		FlowServerResponse<List<SharedLicenseViolation>> CheckLicence(TSession sitting, TimeMeasurement timeMeasurement);

		FlowServerResponse<SharedLicenseInfo> GetLicenceInfo(TSession sitting, TimeMeasurement timeMeasurement);

		FlowServerResponse<SharedLicenseFilesReadResult> GetLicenceFiles(TSession sitting, TimeMeasurement timeMeasurement);

		/// <summary>
		/// The new licence is passed as a string of signed data, while CheckLicence returns
		/// violations as a list.
		/// </summary>
		FlowServerResponse<bool?> UpdateLicenceFile(TSession sitting, string licenseFileSignedData, TimeMeasurement timeMeasurement);

		FlowServerResponse<SharedFlowHomeInfo> GetFlowHomeInfo(TSession sitting, TimeMeasurement timeMeasurement);
	}
}
