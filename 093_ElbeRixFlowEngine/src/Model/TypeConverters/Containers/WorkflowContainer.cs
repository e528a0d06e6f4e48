/*
 * Immutable bundle of the values a workflow is built from: identities and versions, name, lanes,
 * embedded workflows, public property templates, languages, global type space and two flags.
 * Getter-only properties fix each reference at construction. The enumerables and the languages
 * array are kept as the references passed in, so later changes to the caller's collections show
 * through.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Engine.Model.TypeConverters.Containers
{
    public class WorkflowContainer
    {
        /// <summary>
        /// mainVersion comes before mainIdentity, the reverse of PackedWorkflow's field order. Both
        /// are Guids, so a swapped positional call still compiles but mixes the two up.
        /// </summary>
        public WorkflowContainer(
            Guid identity,
            Guid version,
            IEnumerable<Lane> lanes,
            Guid mainVersion,
            Guid mainIdentity,
            string workflowName,
            IEnumerable<Workflow> embeddedWorkflows,
            IEnumerable<PublicPropertyTemplate> publicProperties,
            string[] languages,
            string globalTypeSpace,
            bool preventGoBack,
            bool preventToPause
        )
        {
            Identity = identity;
            Version = version;
            Lanes = lanes;
            MainVersion = mainVersion;
            MainIdentity = mainIdentity;
            WorkflowName = workflowName;
            EmbeddedWorkflows = embeddedWorkflows;
            PublicProperties = publicProperties;
            Languages = languages;
            GlobalTypeSpace = globalTypeSpace;
            PreventGoBack = preventGoBack;
            PreventToPause = preventToPause;
        }

        public Guid Identity { get; }

        public Guid Version { get; }

        public IEnumerable<Lane> Lanes { get; }

        public Guid MainVersion { get; }

        public Guid MainIdentity { get; }

        public string WorkflowName { get; }

        public IEnumerable<Workflow> EmbeddedWorkflows { get; }

        public IEnumerable<PublicPropertyTemplate> PublicProperties { get; }

        public string[] Languages { get; }

        public string GlobalTypeSpace { get; }

        public bool PreventGoBack { get; }

        public bool PreventToPause { get; }
    }
}
