/*
 * Presenter for the install form. It keeps the package service and logger given at construction
 * and passes them, with the model, to a new InstallFormView each time a model of the right type is
 * set. Form and FormView are casts of View, so they are null until then.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using ElbeRix.Flow.Installer.Engine;
using ElbeRix.Flow.Installer.Engine.Containers;
using ElbeRix.Framework.Diagnostic.Log;
using ElbeRix.Framework.WinForms.MVP;

namespace ElbeRix.Flow.Installer.Forms.InstallForm
{
    /// <inheritdoc />
    public class InstallFormPresenter : IFormPresenter
    {
        private readonly IPackageService packageService;
        private readonly INcLogger logger;

        /// <inheritdoc />
        public IView View { get; set; }

        /// <inheritdoc />
        public IModel Model { get; set; }

        /// <inheritdoc />
        public Form Form => View as Form;

        /// <summary>
        /// Null when View is unset or is not an InstallFormView.
        /// </summary>
        public InstallFormView FormView => Form as InstallFormView;

        public InstallFormModel FormModel => Model as InstallFormModel;


        public InstallFormPresenter(
            IPackageService packageService,
            INcLogger logger)
        {
            this.packageService = packageService;
            this.logger = logger;
        }

        public void Initialize()
        {

        }

        /// <inheritdoc />
        public void SetModel(IModel model)
        {
            // Other model types are ignored, and the current Model and View are kept.
            if (!(model is InstallFormModel))
                return;

            Model = model;
            // The view is rebuilt on every accepted model and replaces the previous one.
            View = new InstallFormView(packageService, FormModel, logger);
        }

        /// <inheritdoc />
        public void SetEmptyModel()
        {
            // The empty model has no package list but has an empty, non-null list of instance
            // configs.
            SetModel(new InstallFormModel()
            {
                PackageWrappers = null,
                InstanceConfigs = new List<InstanceConfig>()
            });
        }
    }
}
