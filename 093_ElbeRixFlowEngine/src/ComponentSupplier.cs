/*
 * Resolves an app id to a workflow by asking a mapping function for the version and package id to
 * use. It then delegates to a workflow supplier through either its regular or its transient
 * lookup, as chosen at construction.
 */
using System;
using System.Threading.Tasks;
using Client.Glossary;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Engine
{
    internal class ComponentSupplier : IComponentSupplier
    {
        private readonly IWorkflowSupplier _workflowSupplier;
        private readonly Func<AppId, IMaybe<(AppVersion, ApplicationPackageId)>> _versionMapping;
        private readonly bool _useTransient;

        public ComponentSupplier(IWorkflowSupplier workflowSupplier, Func<AppId, IMaybe<(AppVersion, ApplicationPackageId)>> versionMapping, bool useTransient = false)
        {
            _workflowSupplier = workflowSupplier;
            _versionMapping = versionMapping;
            _useTransient = useTransient;
        }

        public ValueTask<Model.Workflow> SupplyComponentAsync(AppId id)
        {
            // The mapping function runs on every call, and its result is not kept between calls.
            if (_versionMapping(id).TryGetValue(out var versionAndPackageId))
            {
                return _useTransient 
                    ? _workflowSupplier.SupplyWorkflowTransientAsync(id, versionAndPackageId.Item1, versionAndPackageId.Item2)
                    : _workflowSupplier.SupplyWorkflowAsync(id, versionAndPackageId.Item1, versionAndPackageId.Item2);
            }
            else
            {
                // The method is not async, so an app with no mapping throws here at the call
                // itself rather than through the returned task.
                throw new ArgumentException($"No version mapping found for app ID {id}.");
            }
        }
    }
}
