/*
 * Holds the one instance configuration that the edit-settings view is built around.
 */
using ElbeRix.Flow.Installer.Engine.Containers;
using ElbeRix.Framework.WinForms.MVP;

namespace ElbeRix.Flow.Installer.Forms.EditInstallationSettingsForm
{
    /// <inheritdoc />
    public class EditInstallationSettingsFormModel : IModel
    {
        public InstanceConfig Config { set; get; }
    }
}
