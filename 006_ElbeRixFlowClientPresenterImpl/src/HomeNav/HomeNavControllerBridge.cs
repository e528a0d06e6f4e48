/*
 * Backs the home navigation screen with data and actions from the runtime session. Read-only
 * members expose server, user and theme details taken from the flow session. The start methods
 * launch or resume a local job through the session, wrapped in the base Bridge's AsyncTask with
 * the injected exception catcher. When the job reports IsAtBOW, the session is saved, the job is
 * moved forward with the optional walk logger, and the job state is saved, in that order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Client.Presenter.Execution;
using ElbeRix.Flow.Client.Presenter.Home;
using ElbeRix.Flow.Client.Presenter.Shared.ErrorHandling;
using ElbeRix.Flow.Client.Runtime;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Impl.HomeNav
{
    public class HomeNavControllerBridge : Bridge, IHomeNavControllerQuerist, IHomeNavControllerMutator<Response>
    {
        private readonly RuntimeSession _session;
        private readonly IExecutionSessionSaver _sessionSaver;
        private readonly IWalkLoggerService _walkLoggerService;

        public HomeNavControllerBridge(RuntimeSession session, IExecutionSessionSaver sessionSaver, IExceptionCatcher errorHandler,
            IWalkLoggerService walkLoggerService) : base(errorHandler)
        {
            _session = session;
            _sessionSaver = sessionSaver;
            _walkLoggerService = walkLoggerService;
        }

        public string ServerName => _session.FlowSession.FlowServerContact.ServerInfo.InstallationName;


        /// <summary>
        /// Falls back to the login when UserFullName is null or empty. For example, a UserFullName
        /// of "" shows the login instead.
        /// </summary>
        public string LoginName => string.IsNullOrEmpty(_session.FlowSession.UserFullName)
            ? _session.FlowSession.Login
            : _session.FlowSession.UserFullName;

        public string ThemeColorHexCodeForBanner()
        {
            return _session.FlowSession.ActiveTheme.ColorHexCodeBanner;
        }

        public bool HasOfflineWorkflows()
        {
            return _session.Suitcases.Any() || _session.Menus.HasOfflineWorkflows;
        }

        public Task<Response> StartOrResumeWorkflow(Guid workflowId)
        {
            return AsyncTask(async () =>
            {
                var job = await _session.StartOrResumeLocalJob(workflowId);
                // A resumed job that is not at IsAtBOW is left where it stands, with no save or
                // move.
                if (job.IsAtBOW)
                {
                    await _sessionSaver.SaveRunTimeSessionAsync();
                    await job.MoveForward(null, _walkLoggerService.GetLoggerOrNull());
                    await job.SaveState();
                }
            });
        }

        public Task<Response> StartWorkflow(Guid workflowId, IDictionary<string, string> parameters)
        {
            return AsyncTask(async () =>
            {
                // Each string value is wrapped as a StringTrinket and cast to Trinket so the
                // dictionary matches what TrinketDictionary takes. Keys come from a dictionary, so
                // they are unique and ToDictionary cannot hit duplicates.
                var dic = parameters.ToDictionary(kv => kv.Key, kv => (Trinket) StringTrinket.Create(kv.Value));
                var job = await _session.StartLocalJob(workflowId, new TrinketDictionary(dic));
                if (job.IsAtBOW)
                {
                    await _sessionSaver.SaveRunTimeSessionAsync();
                    await job.MoveForward(null, _walkLoggerService.GetLoggerOrNull());
                    await job.SaveState();
                }
            });
        }

        public IMaybe<Guid> JobIdOfStartedWorkflow(Guid workflowId)
        {
            // A null job id from the session becomes an empty maybe rather than a value.
            return Actually.FromNullable(_session.GetRunningJobIdByWorkflowId(workflowId));
        }

        public bool HasRunningJob(Guid id)
        {
            return _session.HasRunningJob(id);
        }
    }
}
