/*
 * Gives admin clients access to branding on the server: themes, the active theme and the logo.
 * Every call runs inside RootTimeMeasurement.MeasureAsync and goes through an ExceptionHandlerBus
 * that wraps one of two remote branding servers, each on its own channel. Reading the active theme
 * and the logo content uses the portable server, and the other calls use the regular one. The
 * active theme is cached for five minutes behind a semaphore, and BypassServer can later swap both
 * servers for a single replacement.
 */
using ElbeRix.Flow.Client.Admin.Remote;
using ElbeRix.Flow.Client.Remote;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC.Administration.Branding;
using ElbeRix.Flow.Communication.Interfaces;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Framework.Diagnostic.Log;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.Admin
{
    public class BrandingSession
    {
        private readonly IFlowSession _flowSession;

        /// <summary>
        /// Lets only one active-theme refresh run at a time, since both its initial and maximum
        /// counts are 1.
        /// </summary>
        private readonly SemaphoreSlim _semaphore = new SemaphoreSlim(1, 1);
        private IBrandingServer<Guid> _server;
        private IBrandingServer<Guid> _portableServer;

        private ExceptionHandlerBus<IBrandingServer<Guid>> _serverBus;
        private ExceptionHandlerBus<IBrandingServer<Guid>> _portableServerBus;

        /// <summary>
        /// Starts as SharedTheme.DefaultTheme, so GetActiveTheme has a theme to return before any
        /// fetch has succeeded, or when every fetch fails.
        /// </summary>
        public SharedTheme CurrentTheme { get; private set; } = SharedTheme.DefaultTheme;
        /// <summary>
        /// Holds the time of the last successful active-theme fetch. DateTime.MinValue makes the
        /// first GetActiveTheme call go to the server.
        /// </summary>
        private DateTime _latestUpdate = DateTime.MinValue;

        public BrandingSession(IFlowSession flowSession, ExceptionHandlerServerBusState exceptionHandlerServerServerBusState)
        {
            _flowSession = flowSession;

            // Each server gets its own channel from CreateRemoteChannel, and both buses share the
            // passed bus state and the session's translations.
            _server = new RemoteBrandingServer(_flowSession.FlowClient.CreateRemoteChannel(), _flowSession.FlowClient.Serializer);
            _serverBus = new ExceptionHandlerBus<IBrandingServer<Guid>>(_server, flowSession.Translations, exceptionHandlerServerServerBusState);

            _portableServer = new RemoteBrandingPortableServer(_flowSession.FlowClient.CreateRemoteChannel(), _flowSession.FlowClient.Serializer, new NullDiagnosticConfiguration());
            _portableServerBus = new ExceptionHandlerBus<IBrandingServer<Guid>>(_portableServer, flowSession.Translations, exceptionHandlerServerServerBusState);
        }

        public Task<List<SharedTheme>> GetThemes() =>
            RootTimeMeasurement.MeasureAsync(measurement =>
                _serverBus.TryCallAsync(
                    (s, measure) => s.GetThemes(_flowSession.SittingKey),
                    measurement));

        public Task<bool?> SaveTheme(SharedTheme sharedTheme) =>
            RootTimeMeasurement.MeasureAsync(measurement =>
                _serverBus.TryCallAsync(
                    (s, measure) => s.SaveTheme(_flowSession.SittingKey, sharedTheme),
                    measurement));

        public Task<bool?> DeleteTheme(Guid identifier) =>
            RootTimeMeasurement.MeasureAsync(measurement =>
                _serverBus.TryCallAsync(
                    (s, measure) => s.DeleteTheme(_flowSession.SittingKey, identifier),
                    measurement));

        public Task<bool?> ActivateTheme(Guid identifier) =>
            RootTimeMeasurement.MeasureAsync(measurement =>
                _serverBus.TryCallAsync(
                    (s, measure) => s.ActivateTheme(_flowSession.SittingKey, identifier),
                    measurement));

        public async Task<SharedTheme?> GetActiveTheme()
        {
            // This check skips the semaphore. A fetch that succeeded 3 minutes ago returns the
            // cached theme, while one from 6 minutes ago falls through to a refresh.
            if (DateTime.Now - _latestUpdate < TimeSpan.FromMinutes(5))
                return CurrentTheme;

            try
            {
                await _semaphore.WaitAsync();

                // Checked again after the wait because another caller may have refreshed the theme
                // while this one was queued.
                if (DateTime.Now - _latestUpdate < TimeSpan.FromMinutes(5))
                    return CurrentTheme;

                // A null bus result, such as a handled failure, keeps the last known theme and
                // leaves the cache stale, so the next caller retries.
                var theme = await RootTimeMeasurement.MeasureAsync(measurement =>
                    _portableServerBus.TryCallAsync(
                        (s, measure) => s.GetActiveTheme(_flowSession.SittingKey),
                        measurement))!;

                if (theme == null)
                    return CurrentTheme;

                CurrentTheme = theme;

                // Set only after a non-null theme is stored, which starts a new five-minute
                // window.
                _latestUpdate = DateTime.Now;

                return CurrentTheme;
            }
            catch
            {
                // Any exception while waiting or fetching falls back to the last known theme
                // instead of reaching the caller.
                return CurrentTheme;
            }
            finally
            {
                // Also runs for the early returns inside the try, so a cached-theme return after
                // the wait still frees the slot.
                _semaphore.Release();
            }
        }

        public Task<bool?> SaveLogo(SharedLogo? sharedLogo) =>
            RootTimeMeasurement.MeasureAsync(measurement =>
                _serverBus.TryCallAsync(
                    (s, measure) => s.SaveLogo(_flowSession.SittingKey, sharedLogo),
                    measurement));

        public Task<SharedLogo?> GetLogo() =>
            RootTimeMeasurement.MeasureAsync(measurement =>
                _serverBus.TryCallAsync(
                    (s, measure) => s.GetLogo(_flowSession.SittingKey),
                    measurement));

        public async Task<bool> GetLogoContent(Action<Stream> logoContentAction)
        {
            var ok = await RootTimeMeasurement.MeasureAsync(measurement =>
                _portableServerBus.TryCallAsync(
                    (s, measure) => s.GetLogoContent(logoContentAction),
                    measurement));

            // A null bus result counts as failure, so this returns true only when the portable
            // server reports true.
            return ok.HasValue && ok.Value;
        }

        public Task<bool?> DeleteLogo(Guid identifier) =>
            RootTimeMeasurement.MeasureAsync(measurement =>
                _serverBus.TryCallAsync(
                    (s, measure) => s.DeleteLogo(_flowSession.SittingKey, identifier),
                    measurement));

        /// <summary>
        /// Points both the regular and the portable path at one replacement server. The buses must
        /// be rebuilt because every call goes through a bus, and each bus was built around the
        /// earlier server instance.
        /// </summary>
        internal void BypassServer(IBrandingServer<Guid> bypassServer, ExceptionHandlerServerBusState serverBusState)
        {
            _server = bypassServer;
            _portableServer = bypassServer;
            _serverBus = new ExceptionHandlerBus<IBrandingServer<Guid>>(_server, _flowSession.Translations, serverBusState);
            _portableServerBus = new ExceptionHandlerBus<IBrandingServer<Guid>>(_portableServer, _flowSession.Translations, serverBusState);
        }
    }
}
