/*
 * Provides a menu entry for a workflow that can be started from scratch, wrapping a shared
 * workflow header and the runtime session. Every property reads the current header, so after
 * Update the title, description, identity, visibility and icon reflect the new header at once. The
 * running check asks the session about locally started jobs for the header's identity.
 */
using System.Collections.Generic;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Engine.Extensions;

namespace ElbeRix.Flow.Client.Runtime.Menu
{
    public class StartableWorkflow : WorkflowMenuItem
    {
        private readonly RuntimeSession session;

        private SharedWorkflowHeader workflowHeader;

        public StartableWorkflow(SharedWorkflowHeader workflowHeader, RuntimeSession session)
        {
            this.workflowHeader = workflowHeader;
            this.session = session;
        }

        /// <summary>
        /// Replaces the header in place, so an existing menu entry keeps its position while showing
        /// the new data.
        /// </summary>
        internal void Update(ElbeRix.Flow.Communication.DC.SharedWorkflowHeader newHeader)
        {
            this.workflowHeader = newHeader;
        }

        public SharedWorkflowHeader SharedWorkflowHeader
        {
            get { return this.workflowHeader; }
        }

        public override bool IsVisible
        {
            get { return this.workflowHeader.CanBeStartedWithoutParameters; }
        }

        public bool IsRunning
        {
            get { return this.session.HasRunningLocallyStartedJob(this.workflowHeader.Identity); }
        }

        public System.Guid Identity
        {
            get { return this.workflowHeader.Identity; }
        }

        public string Title
        {
            // An empty string stands in when the header has no translation for the session's
            // language, so this property never returns null.
            get { return this.workflowHeader.Title.GetTranslationOrNull(this.session.LanguageCode) ?? ""; }
        }

        public string Description
        {
            get { return this.workflowHeader.Description.GetTranslationOrNull(this.session.LanguageCode) ?? ""; }
        }

        public override IEnumerable<string> AllIconStrings
        {
            // Exactly one icon string is yielded, the header's icon identifier.
            get { yield return this.workflowHeader.IconIdentifier; }
        }
    }
}
