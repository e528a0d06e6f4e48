using System;
using ServiceControlManager;

namespace ElbeRix.Flow.Installer.Engine.ServiceManager
{
    /// <summary>
    /// Registers, starts and removes the Flow Windows service with the service control manager (here its
    /// stand-in, stubs/ServiceControlManager).
    /// </summary>
    public static class ServiceInstaller
    {
        public static bool ServiceIsInstalled(string serviceName) => Scm.Exists(serviceName);

        /// <summary> Registers the service to start automatically (unless it is registered already) and starts it. </summary>
        public static void InstallAndStart(string serviceName, string displayName, string description, string fileName)
        {
            if (!ServiceIsInstalled(serviceName))
            {
                Scm.CreateService(serviceName, displayName, fileName, (int)ServiceBootFlag.AutoStart, (int)ServiceError.Normal);
                Scm.SetDescription(serviceName, description);
            }
            Scm.Start(serviceName);
        }

        /// <summary> Stops and removes the service; one that is not registered fails with "not installed". </summary>
        public static void Uninstall(string serviceName)
        {
            if (!ServiceIsInstalled(serviceName))
                throw new ApplicationException("Service not installed: " + serviceName);
            Scm.Stop(serviceName);
            Scm.Delete(serviceName);
        }
    }
}
