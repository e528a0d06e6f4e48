/*
 * Holds the uninstall form's state: the target site, application path and instance config, and a
 * change-aware choice of whether to remove data.
 */
using System;
using ElbeRix.Flow.Installer.Engine.Containers;
using ElbeRix.Flow.Installer.Engine.Wrappers;
using ElbeRix.Framework.DotNet;
using ElbeRix.Framework.WinForms.MVP;

namespace ElbeRix.Flow.Installer.Forms.UninstallForm
{
    public class UninstallFormModel : IModel
    {
        public ISite Site { get; set; }
        public String ApplicationPath { get; set; }
        public InstanceConfig Config { get; set; }
        /// <summary>
        /// Get-only and created with the model, so code holding it keeps the same instance for the
        /// model's lifetime.
        /// </summary>
        public ChangeAware<Boolean> RemoveData { get; } = new ChangeAware<Boolean>();
    }
}
