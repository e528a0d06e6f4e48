using System;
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
using ElbeRix.Framework.WinForms.MVP;
using ElbeRix.NoXamarinCommon.DependencyInjection;
using ElbeRix.Framework.DotNet.Log;
using Unity;

namespace ElbeRix.Flow.Installer
{
    public static class Program
    {
        /// <summary> Registers the installer's services and builds the main form with its presenter. </summary>
        public static Form CreateMainForm()
        {
            var container = UnityResolver.Container;
            container.RegisterInstance<INcLogger>(new Log4NetLogger());
            container.RegisterType<IPackageService, PackageService>(new Unity.Lifetime.ContainerControlledLifetimeManager());
            container.RegisterType<IServerManager, DotNetServerManager>();
            container.RegisterType<IInstallTools, InstallToolsWrappers>();
            container.RegisterType<MainFormPresenter>();
            container.RegisterType<InstallFormPresenter>();
            container.RegisterType<UninstallFormPresenter>();
            container.RegisterType<EditInstallationSettingsFormPresenter>();
            NcDependencyResolver.Instance.RegisterResolver(UnityResolver.Instance);
            InstallServicesFactory.SetResolver(NcDependencyResolver.Instance);
            return PresenterFactory.GetPresenter<MainFormPresenter>(new MainFormModel()).Form;
        }

        [STAThread]
        public static void Main() => Application.Run(CreateMainForm());
    }
}
