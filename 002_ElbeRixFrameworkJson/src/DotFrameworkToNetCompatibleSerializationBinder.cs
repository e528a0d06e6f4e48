/*
 * Lets type names written on .NET Framework and on .NET Core be read on either, by swapping the
 * core library's assembly name between mscorlib and System.Private.CoreLib. A static constructor
 * decides once, from the assemblies loaded in the process, whether it runs on Core. Both binding
 * overrides act only in that mode; otherwise they defer to Json.NET's default binder.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Serialization;

namespace ElbeRix.Framework.Json
{
    internal sealed class DotFrameworkToNetCompatibleSerializationBinder : DefaultSerializationBinder
    {
        public DotFrameworkToNetCompatibleSerializationBinder()
        {
        }

        private static readonly RunMode _runMode;

        static DotFrameworkToNetCompatibleSerializationBinder()
        {
            try
            {
                // If listing the assemblies throws, _runMode keeps the enum's default value.
                _runMode = AppDomain.CurrentDomain.GetAssemblies().Any(
                       a => a.GetName()?.Name == CoreLibAssembly)
                    ? RunMode.Core
                    : RunMode.Framework;
            }
            catch
            {
                // ignored
            }
        }

        private const string CoreLibAssembly = "System.Private.CoreLib";
        private const string MscorlibAssembly = "mscorlib";

        public override Type BindToType(string assemblyName, string typeName)
        {
            if (_runMode == RunMode.Core && assemblyName == MscorlibAssembly)
            {
                assemblyName = CoreLibAssembly;
                // Plain substring replacement also rewrites generic arguments, so
                // List`1[[System.Int32, mscorlib]] becomes List`1[[System.Int32,
                // System.Private.CoreLib]].
                typeName = typeName.Replace(MscorlibAssembly, CoreLibAssembly);
            }

            return base.BindToType(assemblyName, typeName);
        }

        public override void BindToName(Type serializedType, out string assemblyName, out string typeName)
        {
            base.BindToName(serializedType, out assemblyName, out typeName);

            // Written names use mscorlib so that a Framework process can resolve them.
            if (_runMode == RunMode.Core && serializedType.Assembly.GetName().Name == CoreLibAssembly)
            {
                assemblyName = MscorlibAssembly;
                typeName = typeName.Replace(CoreLibAssembly, MscorlibAssembly);
            }
        }
    }
}
