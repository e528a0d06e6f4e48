/*
 * Model state for the main form: server controls wrapped in ChangeAware, plus the server package
 * versions loaded from the repository.
 */
using System.Collections.Generic;
using ElbeRix.Flow.Installer.Controls;
using ElbeRix.Framework.DotNet;
using ElbeRix.Framework.WinForms.MVP;

namespace ElbeRix.Flow.Installer.Forms.MainForm
{
    /// <summary>
    ///     Класс модели главной формы
    /// </summary>
    public class MainFormModel : IModel
    {
        public ChangeAware<List<ServerControl>> Servers { get; } = new ChangeAware<List<ServerControl>>();

        /// <summary>
        /// TryLoadRepository fills this newest first; it stays null until that succeeds.
        /// </summary>
        public List<IPackageWrapper> FlowServerVersions;
    }
}
