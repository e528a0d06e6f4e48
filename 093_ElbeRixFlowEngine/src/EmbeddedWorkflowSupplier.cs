/*
 * Serves workflows embedded in one given workflow first and falls back to an outer supplier when
 * none matches. Shared headers come from the outer supplier.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Client.Glossary;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Engine.Model;

namespace ElbeRix.Flow.Engine
{
    public class EmbeddedWorkflowSupplier : IWorkflowSupplier
    {
        private readonly Workflow _workflow;
        private readonly IWorkflowSupplier _outer;

        public EmbeddedWorkflowSupplier(Workflow workflow, IWorkflowSupplier outer)
        {
            _workflow = workflow;
            _outer = outer;
        }

        public IEnumerable<SharedWorkflowHeader> SharedWorkflowHeaders => _outer.SharedWorkflowHeaders;

        public ValueTask<Workflow> SupplyWorkflowAsync(Guid version)
        {
            // The version-only lookup compares the Guid inside each embedded workflow's version,
            // while the other two lookups compare whole version values.
            var embedded = _workflow.EmbeddedWorkflows.FirstOrDefault(w => w.AppVersion.Value == version);
            if (embedded is not null) return new ValueTask<Workflow>(embedded);
            return _outer.SupplyWorkflowAsync(version);
        }

        public ValueTask<Workflow> SupplyWorkflowAsync(AppId id, AppVersion version, ApplicationPackageId packageId)
        {
            // Matching uses the version alone, with id and package id only forwarded to the outer
            // supplier. If several embedded workflows share a version, the first in list order
            // wins, and a hit completes synchronously without calling the outer supplier.
            var embedded = _workflow.EmbeddedWorkflows.FirstOrDefault(w => w.AppVersion == version);
            if (embedded is not null) return new ValueTask<Workflow>(embedded);
            return _outer.SupplyWorkflowAsync(id, version, packageId);
        }

        public ValueTask<Workflow> SupplyWorkflowTransientAsync(AppId id, AppVersion version, ApplicationPackageId packageId)
        {
            var embedded = _workflow.EmbeddedWorkflows.FirstOrDefault(w => w.AppVersion == version);
            if (embedded is not null) return new ValueTask<Workflow>(embedded);
            return _outer.SupplyWorkflowTransientAsync(id, version, packageId);
        }
    }
}
