/*
 * Holds the execution starter view, application package and inbox reference as mutable state that
 * SetStarter replaces together. Before that call the package and inbox are empty maybes and the
 * starter is null.
 */
using ElbeRix.Framework.Util;
using Client.Glossary;


namespace ElbeRix.Flow.Client.Presenter.Execution

{
    public class ExecutionStarterState : IExecutionStarterState
    {
        public void SetStarter(ExecutionStarterView starterView, IMaybe<ApplicationPackageId> package, IMaybe<AppVersionReference> inbox)
        {
            _starterView = starterView;
            _package = package;
            _inbox = inbox;
        }

        private ExecutionStarterView? _starterView;
        /// <summary>
        /// Through the interface, an unset starter becomes default(ExecutionStarterView) instead of
        /// a nullable value.
        /// </summary>
        ExecutionStarterView IExecutionStarterState.GetStarter() => _starterView ?? default;
        public ExecutionStarterView? GetStarter()
        {
            return _starterView;
        }
        private IMaybe<ApplicationPackageId> _package = Actually.No<ApplicationPackageId>();

        public IMaybe<ApplicationPackageId> GetAppPackageInfo()
        {
            return _package;
        }

        private IMaybe<AppVersionReference> _inbox = Actually.No<AppVersionReference>();

        public IMaybe<AppVersionReference> GetInboxInfo()
        {
            return _inbox;
        }
    }
}
