/*
 * Presents the main form. Initialize creates the view, then SetModel or SetEmptyModel must supply
 * a model before RefreshServers or TryLoadRepository run, because both use FormModel.
 * TryLoadRepository stores the repository's package versions in the model and reports a failure as
 * a message string rather than throwing. RefreshServers rebuilds one server control per registry
 * entry and passes the stored versions to controls whose site exists.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using ElbeRix.Flow.Installer.Controls;
using ElbeRix.Flow.Installer.Engine;
using ElbeRix.Flow.Installer.Engine.Containers;
using ElbeRix.Flow.Installer.Engine.Wrappers;
using ElbeRix.Flow.Installer.Factories;
using ElbeRix.Framework.Diagnostic.Log;
using ElbeRix.Framework.WinForms.MVP;

namespace ElbeRix.Flow.Installer.Forms.MainForm
{
    /// <summary>
    ///     Класс презентера главной формы
    /// </summary>
    public class MainFormPresenter : IFormPresenter
    {
        private readonly IPackageService               packageService;
        /// <summary>
        /// RefreshServers recreates this on each call, disposing the previous instance first.
        /// </summary>
        private        IServerManager                serverManager;
        public         INcLogger                     Logger    { get; }
        public         IView                         View      { get; private set; }
        public         IModel                        Model     { get; private set; }
        /// <summary>
        /// These as-casts yield null when the view or model set earlier is of another type.
        /// </summary>
        public         Form                          Form      => View as Form;
        public         MainFormView                  FormView  => View  as MainFormView;
        public         MainFormModel                 FormModel => Model as MainFormModel;

        /// <summary> Создаёт экземпляр презентера </summary>
        public MainFormPresenter(INcLogger logger, IPackageService packageService)
        {
            this.packageService = packageService;
            Logger = logger;
        }

        /// <summary> Инициализировать </summary>
        public void Initialize() => View = new MainFormView(this);

        /// <summary> Установить модель </summary>
        public void SetModel(IModel model)
        {
            Model = model;

            // Model is already assigned before this direct cast, which throws if the model is not
            // a MainFormModel.
            FormView.SetModel((MainFormModel) model);
        }

        /// <summary> Установить пустую модель </summary>
        public void SetEmptyModel() => SetModel(new MainFormModel());

        internal List<ServerControl> RefreshServers()
        {
            // The null-conditional call skips disposal on the first refresh, when no manager
            // exists yet.
            serverManager?.Dispose();
            serverManager = InstallServicesFactory.GetService<IServerManager>();

            // The entries are materialized once, so the grouping and the projection work on the
            // same registry snapshot.
            var types = RegistryService.GetServers().ToArray();
            // Counts the entries per instance name: two entries named A give A a count of 2.
            var groups = types.GroupBy(x => x.InstanceName, x => x).ToDictionary(x => x.Key, x => x.Count());
            return types.OrderBy(s => s.InstanceName)
                        .Select(s =>
                                {
                                    // An entry whose site is missing from the manager gets the
                                    // shorter constructor, with no site, versions or package
                                    // service.
                                    if (serverManager.Sites().All(x => x.Name() != s.SiteName))
                                        return new ServerControl(Logger, 
                                                                 new InstallToolsWrappers(Logger), 
                                                                 s, 
                                                                 serverManager);
                                    var site = serverManager.Site(s.SiteName);
                                    // A count above one marks a control whose instance name is
                                    // shared with another registry entry.
                                    var hasDuplicates = groups[s.InstanceName] > 1;
                                    return new ServerControl(Logger,
                                                             new InstallToolsWrappers(Logger),
                                                             serverManager,
                                                                                site,
                                                             s.ApplicationPath, 
                                                             s,
                                                             FormModel.FlowServerVersions, 
                                                             packageService,
                                                             hasDuplicates);
                                })
                        .ToList();
        }

        /// <summary>
        /// Reads the registry again on every access.
        /// </summary>
        internal IEnumerable<InstanceConfig> InstanceConfigs => RegistryService.GetServers();

        internal async Task<string> TryLoadRepository()
        {
            try
            {
                var packagesFromRepo = await packageService.TryLoadRepository();
                // If loading throws, FlowServerVersions keeps its previous value.
                FormModel.FlowServerVersions = packagesFromRepo.OrderByDescending(x => x.Version).ToList();
                // An empty string means success; a failure returns the exception message instead.
                return string.Empty;
            }
            catch (System.Exception e)
            {
                return e.Message;
            }
        }
    }
}
