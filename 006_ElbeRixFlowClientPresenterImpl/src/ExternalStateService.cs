/*
 * Saves one control id and one execution id as strings in preferences, and reads each one back
 * separately.
 */
using System;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.ExternalApp;
using ElbeRix.Flow.Client.Presenter.Preferences;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Impl
{
    public class ExternalStateService: IExternalStateService
    {
        private readonly IPreferencesStore _preferencesStore;
        private const string ExternalControlId = "se.elberix.flow.ng.ExteranlAppControlId";
        private const string ExternalExecutionId = "se.elberix.flow.ng.ExternalExecutionId";

        public ExternalStateService(IPreferencesStore preferencesStore)
        {
            _preferencesStore = preferencesStore;
        }
        
        /// <summary>
        /// The two ids are written as separate entries, and each getter reads only its own entry.
        /// </summary>
        public void SaveState(Guid controlId, Guid executionId)
        {
            _preferencesStore.PutString(ExternalControlId, controlId.ToString());
            _preferencesStore.PutString(ExternalExecutionId, executionId.ToString());
        }
        
        public bool TryGetControlId(out Guid id)
        {
            var maybeValue = _preferencesStore.GetString(ExternalControlId);

            // A missing value and a value that does not parse as a Guid are handled the same way:
            // the method returns false and sets id to Guid.Empty.
            if (maybeValue.IsSome() && Guid.TryParse(maybeValue.SelectOrEmpty(v => v), out var value))
            {
                id = value;
                return true;
            }

            id = Guid.Empty;
            return false;
        }
        
        public bool TryGetExecutionId(out Guid id)
        {
            var maybeValue = _preferencesStore.GetString(ExternalExecutionId);
            if (maybeValue.IsSome() && Guid.TryParse(maybeValue.SelectOrEmpty(v => v), out var value))
            {
                id = value;
                return true;
            }

            id = Guid.Empty;
            return false;
        }
    }
}
