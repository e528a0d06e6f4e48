/*
 * Carries the package wrappers and instance configurations that are handed to the install view.
 */
using System.Collections.Generic;
using ElbeRix.Flow.Installer.Engine.Containers;
using ElbeRix.Framework.WinForms.MVP;

namespace ElbeRix.Flow.Installer.Forms.InstallForm
{
    /// <inheritdoc />
    public class InstallFormModel : IModel
    {
        /// <summary>
        /// SetEmptyModel leaves this null.
        /// </summary>
        public List<IPackageWrapper> PackageWrappers { set; get; }

        public List<InstanceConfig> InstanceConfigs { set; get; }
    }
}
