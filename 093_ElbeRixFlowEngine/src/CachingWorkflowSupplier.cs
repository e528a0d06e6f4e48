/*
 * Wraps another workflow supplier and memoizes workflows looked up by app id, version and package
 * id in an in-memory dictionary, while shared headers and the version-only lookup pass straight
 * through. The regular and transient lookups share one cache. Whichever of them first fetches a
 * given reference fills the entry that later calls of either kind return.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Client.Glossary;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Engine.Model;

namespace ElbeRix.Flow.Engine
{
    public class CachingWorkflowSupplier : IWorkflowSupplier
    {
        private readonly IWorkflowSupplier _inner;
        /// <summary>
        /// Keyed by a reference built from all three lookup arguments. Entries are only ever added,
        /// so a workflow stays cached for the life of this instance.
        /// </summary>
        private readonly Dictionary<AppVersionPackageReference, Workflow> _cache = new Dictionary<AppVersionPackageReference, Workflow>();

        public CachingWorkflowSupplier(IWorkflowSupplier inner)
        {
            _inner = inner;
        }

        public IEnumerable<SharedWorkflowHeader> SharedWorkflowHeaders => _inner.SharedWorkflowHeaders;

        /// <summary>
        /// The version-only form is not cached.
        /// </summary>
        public ValueTask<Workflow> SupplyWorkflowAsync(Guid version) => _inner.SupplyWorkflowAsync(version);

        public async ValueTask<Workflow> SupplyWorkflowAsync(AppId id, AppVersion version, ApplicationPackageId packageId)
        {
            var reference = new AppVersionPackageReference(id, version, packageId);
            if (_cache.TryGetValue(reference, out var workflow))
            {
                return workflow;
            }

            workflow = await _inner.SupplyWorkflowAsync(id, version, packageId);
            // The entry is stored only after the inner call completes, so if that call throws,
            // nothing is cached and the next call asks the inner supplier again.
            _cache[reference] = workflow;
            return workflow;
        }

        public async ValueTask<Workflow> SupplyWorkflowTransientAsync(AppId id, AppVersion version, ApplicationPackageId packageId)
        {
            var reference = new AppVersionPackageReference(id, version, packageId);
            if (_cache.TryGetValue(reference, out var workflow))
            {
                return workflow;
            }

            workflow = await _inner.SupplyWorkflowTransientAsync(id, version, packageId);
            _cache[reference] = workflow;
            return workflow;
        }
    }
}
