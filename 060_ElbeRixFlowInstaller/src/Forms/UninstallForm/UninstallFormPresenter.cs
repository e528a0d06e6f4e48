/*
 * Drives the uninstall form: SetModel accepts only an UninstallFormModel and builds the view
 * around it, and Uninstall hands the model's site, path, config and remove-data choice, plus
 * ServerManager, to the injected install service. SetModel or SetEmptyModel must run before
 * Uninstall, since FormModel is null until then.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Forms;
using ElbeRix.Flow.Installer.Engine;
using ElbeRix.Flow.Installer.Engine.Wrappers;
using ElbeRix.Framework.WinForms.MVP;

namespace ElbeRix.Flow.Installer.Forms.UninstallForm
{
    public class UninstallFormPresenter : IFormPresenter, IPresenter
    {
        #region Fields
        private readonly InstallService installService;
        #endregion

        #region Properties
        public IView View { get; private set; }
        public IModel Model { get; private set; }
        public IServerManager ServerManager { get; set; }
        /// <summary>
        /// Both this and FormModel use "as" casts, so they return null when the stored object is of
        /// another type.
        /// </summary>
        public Form Form { get { return this.View as Form; } }
        public UninstallFormModel FormModel { get { return this.Model as UninstallFormModel; } }
        #endregion

        #region Constructors
        public UninstallFormPresenter(InstallService installService)
        {
            this.installService = installService;
        }
        #endregion

        #region Methods
        public void Initialize()
        { }

        public void SetModel(IModel model)
        {
            // Any other model type is ignored, leaving Model and View as they were.
            if (!(model is UninstallFormModel))
                return;
            Model = model;
            View = new UninstallFormView(FormModel, this);
        }

        public void SetEmptyModel()
        {
            SetModel(new UninstallFormModel());
        }

        internal async Task Uninstall()
        {
            // ServerManager is passed as currently assigned; this class never sets it.
            await this.installService.Uninstall(this.FormModel.Site, this.FormModel.ApplicationPath,
                this.FormModel.Config, this.FormModel.RemoveData.Value, this.ServerManager);
        }
        #endregion
    }
}
