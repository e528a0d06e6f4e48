/*
 * Base for menu inboxes that hold a list of resumable workflows, which subclasses fill directly.
 * It looks up entries by handover identity or by seed key plus workflow identity, and gathers
 * icons for the menu. It also derives two extra theme colors from the colors of the listed
 * workflows. Subclasses supply identity, title, color, icon and description. UpdateThemeColors
 * must be called after the list changes, because the extra colors are stored rather than computed
 * on read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Engine;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Engine.Scripting;
using System.Xml.Serialization;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Communication.DC.DataStructures;
using ElbeRix.Flow.Engine.Extensions;

namespace ElbeRix.Flow.Client.Runtime.Menu
{
    public abstract class Inbox : WorkflowMenuItem
    {        
        /// <summary>
        /// Protected so subclasses can clear, remove and add entries in place; ResumableWorkflows
        /// hands out this same list object.
        /// </summary>
        protected readonly List<ResumableWorkflow> resumableWorkflows = new List<ResumableWorkflow>();
        private const string DefaultColor = "#D0EDB6";        
        private readonly RuntimeSession session;

        internal Inbox(RuntimeSession session)
        {
            this.session = session;
        }

        protected RuntimeSession Session
        {
            get { return session; }
        }

        public override bool IsVisible
        {
            get { return true; }
        }

        public IList<ResumableWorkflow> ResumableWorkflows
        {
            get { return resumableWorkflows; }
        }

        public bool HasRunningWorkflow
        {
            // Asks each entry in turn, so the answer reflects the current running state rather
            // than a cached value.
            get { return ResumableWorkflows.Any(w => w.IsRunning); }
        }

        public abstract Guid Identifier { get; }
        public abstract string Title { get; }
        public abstract string Color { get; }
        public abstract string IconString { get; }
        public abstract string Description { get; }
        /// <summary>
        /// Overridden by inboxes that carry seed sieves.
        /// </summary>
        public virtual bool CatchesSeeds { get{ return false;} }

        public virtual string ThemeColor
        {
            get { return DefaultColor;}
        }

        /// <summary>
        /// Set only by UpdateThemeColors, so it stays null until that method first runs.
        /// </summary>
        public string SecondThemeColor { get; private set; }
        public string ThirdThemeColor { get; private set; }

        public override IEnumerable<string> AllIconStrings
        {
            get
            {
                // The inbox's own icon comes first, followed by each distinct workflow icon, which
                // may repeat the inbox icon.
                yield return IconString;

                foreach (var iconString in ResumableWorkflows.Select(w => w.IconString).Distinct())
                    yield return iconString;
            }
        }

        public bool ContainsHandedOverWorkflow(Guid handoverIdentity)
        {
            return GetHandedOverWorkflowOrNull(handoverIdentity) != null;
        }

        public bool ContainsSeededWorkflow(string seedKey, Guid workflowIdentity)
        {
            return GetSeededWorkflowOrNull(seedKey, workflowIdentity) != null;
        }

        protected ResumableWorkflow GetHandedOverWorkflowOrNull(Guid handoverIdentity)
        {
            // Searches only handed-over entries and returns the first match, or null.
            return ResumableWorkflows.OfType<ResumableHandedOverWorkflow>().FirstOrDefault(r => r.HandoverIdentity == handoverIdentity);
        }

        protected ResumableWorkflow GetSeededWorkflowOrNull(string seedKey, Guid workflowIdentity)
        {
            // A seed entry matches only when both the key and the workflow identity are equal.
            return ResumableWorkflows.OfType<ResumableSeedWorkflow>().FirstOrDefault(r => r.Key == seedKey && r.WorkflowIdentity == workflowIdentity);
        }

        protected void UpdateThemeColors()
        {
            // Colors equal to the inbox's own ThemeColor are skipped and duplicates are removed,
            // keeping first-seen order. Example: with inbox color A and workflow colors A, B, B, C
            // the array is [B, C], so Second is B and Third is C. With A, B it is [B], and both
            // become B. With only A it is empty, and both take the inbox color.
            var themeColors = ResumableWorkflows
                .Where(w => w.ThemeColor != ThemeColor)
                .Select(w => w.ThemeColor)
                .Distinct()
                .ToArray();

            if (themeColors.Length >= 2)
            {
                SecondThemeColor = themeColors[0];
                ThirdThemeColor = themeColors[1];
            }
            else if (themeColors.Length >= 1)
            {
                SecondThemeColor = themeColors[0];
                ThirdThemeColor = themeColors[0];
            }
            else
            {
                SecondThemeColor = ThemeColor;
                ThirdThemeColor = ThemeColor;
            }
        }
    }
}
