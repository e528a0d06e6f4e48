/*
 * Static access points to shared services: each property calls
 * NcDependencyResolver.Instance.Resolve with an interface and a concrete class as the second type
 * argument. The call is made again on every read, and the result is not cached.
 */
using ElbeRix.Framework.Diagnostic.Log;
using ElbeRix.Framework.Extensions;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Framework.DependencyInjection
{
    public class NcResolver
    {
        /// <summary>
        /// The second type argument is NcLoggerEmpty, whose members do nothing and report every
        /// level disabled.
        /// </summary>
        public static INcLogger Logger => NcDependencyResolver.Instance.Resolve<INcLogger, NcLoggerEmpty>();

        public static INcDiagnosticLogger DiagnosticLogger => NcDependencyResolver.Instance.Resolve<INcDiagnosticLogger, NcDiagnosticLoggerEmpty>();

        public static INcDedicatedStorageLogger DedicatedStorageLogger => NcDependencyResolver.Instance.Resolve<INcDedicatedStorageLogger, NcDedicatedStorageLoggerEmpty>();

        public static ISerializerWithObjectTypeNameHandling SerializerWithObjectTypeNameHandling => NcDependencyResolver.Instance.Resolve<ISerializerWithObjectTypeNameHandling, SerializerWithObjectTypeNameHandling>();

        public static Configuration.IConfigurationManager ConfigurationManager => NcDependencyResolver.Instance.Resolve<Configuration.IConfigurationManager, Configuration.ConfigurationManagerEmpty>();
    }
}
