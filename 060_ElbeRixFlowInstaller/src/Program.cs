/*
 * Builds the installer's dependency container and starts the main window. CreateMainForm fills a
 * type-to-factory map and registers it with NcDependencyResolver.Instance. It hands that resolver
 * to InstallServicesFactory and only then asks PresenterFactory for the main presenter, whose form
 * Main passes to Application.Run.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ElbeRix.Flow.Installer.Engine;
using ElbeRix.Flow.Installer.Engine.Wrappers;
using ElbeRix.Flow.Installer.Factories;
using ElbeRix.Flow.Installer.Forms.EditInstallationSettingsForm;
using ElbeRix.Flow.Installer.Forms.InstallForm;
using ElbeRix.Flow.Installer.Forms.MainForm;
using ElbeRix.Flow.Installer.Forms.UninstallForm;
using ElbeRix.Framework.DependencyInjection;
using ElbeRix.Framework.Diagnostic.Log;
using ElbeRix.Framework.DotNet.Log;
using ElbeRix.Framework.WinForms.MVP;

namespace ElbeRix.Flow.Installer
{
    public static class Program
    {
        /// <summary> The installer's services and presenters, each made by its factory. </summary>
        private sealed class Services : INcDependencyResolver
        {
            /// <summary>
            /// Keyed by the requested type; Resolve throws KeyNotFoundException for a type with no
            /// entry, and IsRegistered lets callers check first.
            /// </summary>
            public readonly Dictionary<Type, Func<object>> Factories = new Dictionary<Type, Func<object>>();
            public T Resolve<T>() => (T)Factories[typeof(T)]();
            public bool IsRegistered<T>() => Factories.ContainsKey(typeof(T));
        }

        /// <summary> Registers the installer's services, logging to logger, and builds the main form with its presenter. </summary>
        public static Form CreateMainForm(INcLogger logger)
        {
            // Created once and captured, so every resolution of IPackageService and both
            // presenters that take it share this one instance. Server managers and the uninstall
            // presenter are built anew on each resolve.
            IPackageService packageService = new PackageService();
            var services = new Services();
            services.Factories[typeof(INcLogger)] = () => logger;
            services.Factories[typeof(IPackageService)] = () => packageService;
            services.Factories[typeof(IServerManager)] = () => new DotNetServerManager();
            services.Factories[typeof(MainFormPresenter)] = () => new MainFormPresenter(logger, packageService);
            services.Factories[typeof(InstallFormPresenter)] = () => new InstallFormPresenter(packageService, logger);
            services.Factories[typeof(UninstallFormPresenter)] = () => new UninstallFormPresenter(new InstallService(new DotNetServerManager(), logger, new InstallToolsWrappers(logger)));
            services.Factories[typeof(EditInstallationSettingsFormPresenter)] = () => new EditInstallationSettingsFormPresenter();
            // Registration comes before the presenter request so that anything resolving through
            // the shared resolver finds these factories.
            NcDependencyResolver.Instance.RegisterResolver(services);
            InstallServicesFactory.SetResolver(NcDependencyResolver.Instance);
            return PresenterFactory.GetPresenter<MainFormPresenter>(new MainFormModel()).Form;
        }

        /// <summary>
        /// Windows Forms needs a single-threaded apartment on its UI thread.
        /// </summary>
        [STAThread]
        public static void Main() => Application.Run(CreateMainForm(new Log4NetLogger()));
    }
}
