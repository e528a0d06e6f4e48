/*
 * Pairs an installation-settings model with a view built from it. Setting a model is what creates
 * the view, so View and Form stay null until SetModel or SetEmptyModel runs.
 */
using System.Windows.Forms;
using ElbeRix.Flow.Installer.Engine.Wrappers;
using ElbeRix.Framework.WinForms.MVP;

namespace ElbeRix.Flow.Installer.Forms.EditInstallationSettingsForm
{
    /// <inheritdoc />
    public class EditInstallationSettingsFormPresenter : IFormPresenter
    {
        /// <inheritdoc />
        public Form Form => View as Form;

        /// <summary>
        /// Null whenever Model holds another type or has not been set.
        /// </summary>
        public EditInstallationSettingsFormModel FormModel => Model as EditInstallationSettingsFormModel;

        /// <inheritdoc />
        public IView View { get; set; }

        /// <inheritdoc />
        public IModel Model { get; set; }

        public IServerManager ServerManager { get; set; }


        public void Initialize()
        {
        }

        /// <inheritdoc />
        public void SetEmptyModel()
        {
            SetModel(new EditInstallationSettingsFormModel());
        }

        /// <inheritdoc />
        public void SetModel(IModel model)
        {
            // Models of any other type are ignored, and the previous Model and View are kept.
            if (!(model is EditInstallationSettingsFormModel))
                return;

            Model = model;
            // Every accepted model gets a new view, which replaces the old one.
            View = new EditInstallationSettingsFormView(FormModel);
        }
    }
}
