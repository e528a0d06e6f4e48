/*
 * Forwards environment configuration requests from an admin client to a remote server: languages,
 * customer information, licence checks and files, and home info. Each method runs its server call
 * inside RootTimeMeasurement.MeasureAsync through a single ExceptionHandlerBus and passes the
 * session's SittingKey. Customer extended info is fetched once and its task is kept, and
 * BypassServer can swap the server and bus later.
 */
using ElbeRix.Flow.Client.Admin.Remote;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Communication.DC.Environment;
using ElbeRix.Flow.Communication.Interfaces;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Framework.Diagnostic.Log;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.Admin
{
    public class EnvironmentConfigurationSession : IEnvironmentConfigurationSession, ICustomerExtendedInfoProvider
    {
        private IEnvironmentConfigurationServer<Guid> _server;
        private readonly IFlowSession _flowSession;

        private ExceptionHandlerBus<IEnvironmentConfigurationServer<Guid>> _serverBus;

        public EnvironmentConfigurationSession(
            IFlowSession flowSession, 
            ExceptionHandlerServerBusState exceptionHandlerServerServerBusState)
        {
            _flowSession = flowSession;

            // The server gets its own channel from CreateRemoteChannel, and the bus combines it
            // with the session's translations and the passed bus state.
            _server = new RemoteEnvironmentConfigurationServer(_flowSession.FlowClient.CreateRemoteChannel(), _flowSession.FlowClient.Serializer);
            _serverBus = new ExceptionHandlerBus<IEnvironmentConfigurationServer<Guid>>(_server, flowSession.Translations, exceptionHandlerServerServerBusState);
        }

        /// <summary>
        /// In every method here, SittingKey is read when the bus runs the lambda, not when the
        /// method itself is called.
        /// </summary>
        public Task<List<SharedLanguage>> GetLanguages() =>
            RootTimeMeasurement.MeasureAsync(measurement =>
                _serverBus.TryCallAsync(
                    (s, measure) => s.GetLanguages(_flowSession.SittingKey),
                    measurement));

        public Task<bool?> SaveLanguage(SharedLanguage language) =>
            RootTimeMeasurement.MeasureAsync(measurement =>
                _serverBus.TryCallAsync(
                    (s, measure) => s.SaveLanguage(_flowSession.SittingKey, language),
                    measurement));

        public Task<bool?> RemoveLanguage(string code) =>
            RootTimeMeasurement.MeasureAsync(measurement =>
                _serverBus.TryCallAsync(
                    (s, measure) => s.RemoveLanguage(_flowSession.SittingKey, code),
                    measurement));

        /// <summary>
        /// Holds the task from the first GetCustomerExtendedInfo call and stays null until that
        /// call.
        /// </summary>
        private Task<SharedCustomerExtendedInfo>? _customerExtendedInfo;
        /// <summary>
        /// Later calls return the stored task instead of asking the server again, so they all await
        /// the same result, whether it succeeded or failed.
        /// </summary>
        public Task<SharedCustomerExtendedInfo> GetCustomerExtendedInfo() =>
            _customerExtendedInfo ?? (_customerExtendedInfo =
                RootTimeMeasurement.MeasureAsync(measurement =>
                    _serverBus.TryCallAsync(
                        (s, measure) => s.GetCustomerExtendedInfo(_flowSession.SittingKey),
                        measurement)));
        
        /// <summary>
        /// This is the only call here that passes throwWhenException: true. The other calls leave
        /// that bus option at its default.
        /// </summary>
        public Task<List<SharedLicenseViolation>> CheckLicense() =>
            RootTimeMeasurement.MeasureAsync(measurement =>
                _serverBus.TryCallAsync(
                    (s, measure) => s.CheckLicence(_flowSession.SittingKey),
                    measurement,
                    throwWhenException: true));

        public Task<SharedLicenseInfo> GetLicenceInfo() =>
            RootTimeMeasurement.MeasureAsync(measurement =>
                _serverBus.TryCallAsync(
                    (s, measure) => s.GetLicenceInfo(_flowSession.SittingKey),
                    measurement));

        public Task<SharedLicenseFilesReadResult> GetLicenceFiles() =>
            RootTimeMeasurement.MeasureAsync(measurement =>
                _serverBus.TryCallAsync(
                    (s, measure) => s.GetLicenceFiles(_flowSession.SittingKey),
                    measurement));

        /// <summary>
        /// The signed licence text is passed to the server unchanged. The nullable result comes
        /// from the bus, so null is a separate outcome from false.
        /// </summary>
        public Task<bool?> UpdateLicenceFile(string licenseFileSignedData) =>
            RootTimeMeasurement.MeasureAsync(measurement =>
                _serverBus.TryCallAsync(
                    (s, measure) => s.UpdateLicenceFile(_flowSession.SittingKey, licenseFileSignedData),
                    measurement));

        public Task<SharedFlowHomeInfo> GetFlowHomeInfo() =>
            RootTimeMeasurement.MeasureAsync(measurement =>
                _serverBus.TryCallAsync(
                    (s, measure) => s.GetFlowHomeInfo(_flowSession.SittingKey),
                    measurement));

        /// <summary>
        /// Replaces the server and rebuilds the bus around it, since calls reach the server only
        /// through the bus. The cached customer info task is kept, so a result fetched before the
        /// bypass is still returned afterwards.
        /// </summary>
        internal void BypassServer(IEnvironmentConfigurationServer<Guid> bypassServer, ExceptionHandlerServerBusState serverBusState)
        {
            _server = bypassServer;
            _serverBus = new ExceptionHandlerBus<IEnvironmentConfigurationServer<Guid>>(_server, _flowSession.Translations, serverBusState);
        }
    }
}
