/*
 * An inbox with a fixed title, icon and identifier that lists every handed-over execution given to
 * it, without any sieves, and shows only while it has entries. Fill clears and rebuilds the list
 * each time. Each entry uses the execution's display name as title, no description, neither
 * starred nor important, and the creation date as timestamp. Fill never calls UpdateThemeColors,
 * so the second and third theme colors stay null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Engine;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.DataStructures;
using ElbeRix.Flow.Engine.Extensions;

namespace ElbeRix.Flow.Client.Runtime.Menu
{
    internal class OmnivoreInbox : Inbox
    {
        private readonly string title;
        private readonly Guid identifier;
        private readonly string iconString;

        public OmnivoreInbox(string title, string iconString, Guid identifier, RuntimeSession session)
            : base(session)
        {
            this.title = title;
            this.identifier = identifier;
            this.iconString = iconString;
        }

        public override Guid Identifier
        {
            get { return identifier;}
        }

        public override string Title
        {
            get { return title; }
        }

        public override string IconString
        {
            get { return iconString; }
        }

        public override string Description
        {
            get { return ""; }
        }

        public override string Color
        {
            // Color and ThemeColor both resolve to the base default color.
            get { return ThemeColor; }
        }

        public override bool IsVisible
        {
            get { return ResumableWorkflows.Any();}
        }

        public void Fill(IEnumerable<ExecutionInfo> executions)
        {
            // Unlike ConfiguredInbox, nothing is reused: every call discards all entries and
            // rebuilds them from the given executions.
            resumableWorkflows.Clear();

            foreach (var ex in executions)
            {
                var resumableWorkflow = new ResumableHandedOverWorkflow(ex, ex.Shared.GetDisplayName(Session.LanguageCode), null, false, false, ex.Shared.CreationDate, Session);
                resumableWorkflows.Add(resumableWorkflow);
            }
        }
    }
}
