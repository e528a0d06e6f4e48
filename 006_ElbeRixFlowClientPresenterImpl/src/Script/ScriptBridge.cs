/*
 * Connects the script screen of one app to the client core. Title, default expression and type
 * checker all derive from the workflow that the supplier returns for the package, app and content
 * key given at construction. Expression prefers the text held in the script cache and falls back
 * to the workflow's default. ExecuteScript hands the script to the launcher, and
 * ExecutionIdOfStartedApplication then looks up the execution through the current job state.
 */
using Client.Glossary;
using ElbeRix.Flow.Client.Presenter.Execution.Scripting;
using ElbeRix.Flow.Client.Presenter.Shared.ErrorHandling.Launch;
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Framework.Util;
using AppId = Client.Glossary.AppId;
using WorkflowExtensions = ElbeRix.Flow.Engine.Model.WorkflowExtensions;
using ApplicationPackageId = Client.Glossary.ApplicationPackageId;
using AppVersion = Client.Glossary.AppVersion;
using IApplicationStateReader = ElbeRix.Flow.Client.Presenter.Impl.IApplicationStateReader;
using JobStates = Client.Core.Execution.JobStates;
using JobStateReaderExtensions = Client.Core.Execution.JobStateReaderExtensions;
using JobStateExtensions = Client.Core.Execution.JobStateExtensions;

namespace ElbeRix.Flow.Client.Presenter.Impl.Script
{
    public class ScriptBridge(global::Client.Glossary.AppId appId, AppContentKey contentKey, ApplicationPackageId packageId, Dictionary<AppId, AppVersion> componentVersions, global::Client.Core.Execution.IAppSupplier supplier, IApplicationStateReader stateReader, global::Client.Core.Script.IScriptCache scriptCache,
        IApplicationLauncher launcher) : IScriptMutator, IScriptQuerist
    {
        private IMaybe<Workflow> _workflow = Actually.No<Workflow>();

        private JobStates GetJobState()
        {
            // The first branch throws InvalidOperationException, so callers need the reader to be
            // in the second case. That case casts the value to IJobStateReader and reads its
            // storage state.
            return stateReader.MatchJobState(() => throw new InvalidOperationException(),
                c => JobStateReaderExtensions.GetStorageState((global::Client.Core.Execution.IJobStateReader)c));
        }

        public async ValueTask<string> GetDefaultExpression()
        {
            // Ignores the script cache and always derives the text from the workflow.
            return await global::Client.Core.Script.FlowScriptHelper.GetScript(await GetScriptWorkflow());
        }

        public async ValueTask<string> Title()
        {
            // Falls back to "Script" when the supplier returns no workflow.
            return (await GetScriptWorkflow()).Select(x => x.WorkflowName).Otherwise("Script");
        }

        public async ValueTask<IScriptTypeChecker> GetChecker()
        {
            return TypeCheckerFactory.CreateStartingParamsChecker(await GetScriptWorkflow());
        }

        public Task CacheScript(string text)
        {
            return scriptCache.StoreScript(appId, text);
        }

        public Task ExecuteScript(string script, IAppLaunchInitiator initiator)
        {
            // The request carries the package, app, content key, component versions and the script
            // text itself.
            return launcher.LaunchAsync(new LaunchRequest.StartApplicationWithScript(packageId, appId,
                contentKey, componentVersions, script), initiator);
        }

        public IMaybe<ExecutionId> ExecutionIdOfStartedApplication()
        {
            return JobStateExtensions.GetExecutionId(GetJobState(), appId).Select(id => id);
        }

        public async ValueTask<string> Expression()
        {
            // Cached text wins. Otherwise this gives the same result as GetDefaultExpression.
            if (scriptCache.GetScript(appId).TryGetValue(out var cached))
                return cached;

            return await global::Client.Core.Script.FlowScriptHelper.GetScript(await GetScriptWorkflow());
        }

        private async ValueTask<IMaybe<Workflow>> GetScriptWorkflow()
        {
            // The supplier is asked again on every call, since the result is not kept.
            return await supplier.GetApplication((packageId, appId, contentKey));
        }
    }
}
