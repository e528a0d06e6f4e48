/*
 * Compiles generated web service client source into an assembly, loads it from a temporary file,
 * and answers reflection queries over the loaded assembly. Compile replaces the held assembly on
 * each successful run. ContractTypes, ClientType and GetActivityTypes therefore reflect the latest
 * successful compilation and return nothing before one. Contract types are ServiceContract
 * interfaces, minus those whose names end in HttpGet or HttpPost.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using ElbeRix.Flow.ApiConnector.Compiler;
using ElbeRix.Framework.Diagnostic;

namespace ElbeRix.Flow.ApiConnector.WebServiceApi.Compile
{
	class WsCompiler : DefaultCompiler, IWsCompiler
	{
		private Assembly assembly;

		/// <summary>
		/// Lazily enumerated, so the held assembly is read when enumeration starts rather than when
		/// the property is fetched.
		/// </summary>
		public IEnumerable<System.Type> ContractTypes
		{
			get
			{
				if (assembly != null)
				{
					foreach (var contractType in GetContractsInWSAssembly(assembly))
					{
						if (!(contractType.Name.EndsWith("HttpGet") || contractType.Name.EndsWith("HttpPost")))
						{
							yield return contractType;
						}
					}
				}
			}
		}

		/// <summary>
		/// Returns the first class in the assembly that implements the interface, or a class
		/// matching a generic interface definition. Returns null if there is no match or nothing
		/// has been compiled.
		/// </summary>
		public Type ClientType(Type contractInterfaceType)
		{
			if (assembly == null)
			{
				return null;
			}

			return assembly.GetTypes().FirstOrDefault(t => t.IsClass && Implements(t, contractInterfaceType));
		}

		/// <summary>
		/// Equality is reference identity of Type objects, with two nulls equal; hashing uses
		/// UnderlyingSystemType.
		/// </summary>
		public sealed class TypeEqualityComparer : IEqualityComparer<Type>
		{
			public bool Equals(Type x, Type y)
			{
				if (x == null)
				{
					return y == null;
				}
				return x == y;
			}

			public int GetHashCode(Type obj)
			{
				if (obj == null)
				{
					return 0;
				}
				return obj.UnderlyingSystemType.GetHashCode();
			}
		}

		/// <summary>
		/// Example: with interfaceType IFoo&lt;&gt; as a generic definition, a class implementing
		/// IFoo&lt;int&gt; matches through the GetGenericTypeDefinition check on its interfaces.
		/// </summary>
		private static bool Implements(Type type, Type interfaceType)
		{
			Type[] types = type.GetInterfaces();

			return types.Contains(interfaceType, new TypeEqualityComparer())
				   || (interfaceType.IsGenericTypeDefinition && 
				       ((type.IsGenericType && type.GetGenericTypeDefinition() == interfaceType)
					    || types.Any(implementedInterface => implementedInterface.IsGenericType && implementedInterface.GetGenericTypeDefinition() == interfaceType)));
		}

		public string[] GetActivityTypes()
		{
			// Names of the methods declared on every contract interface; a name can appear more
			// than once across contracts or overloads.
			return ContractTypes.SelectMany(t => t.GetMethods()).Select(mi => mi.Name).ToArray();
		}

		static IEnumerable<Type> GetContractsInWSAssembly(Assembly assembly)
		{
			return assembly.GetTypes().Where(t => t.IsInterface && t.GetCustomAttributes(true).OfType<System.ServiceModel.ServiceContractAttribute>().Any());
		}

		public static IEnumerable<AssemblyName> GetWsdlAssemblyReferences()
		{
			// Framework assemblies that the generated client code is compiled against.
			yield return new AssemblyName("System");
			yield return new AssemblyName("System.ServiceModel");
			yield return new AssemblyName("System.Runtime.Serialization");
			yield return new AssemblyName("System.Xml");
			yield return new AssemblyName("System.Data");
			yield return new AssemblyName("System.Data.DataSetExtensions");
		}

		public override CompilationResults Compile(string[] sourceFiles, AssemblyName[] references, string assemblyName = null, IOperationProgressInfo progressInfo = null)
		{
			progressInfo?.AddLog(OperationProgressSourceLevels.Information, "Compiling web service code...");
			var output = CSharpCompiler.GenerateAssemblyDll(sourceFiles, references, assemblyName, null, null, "");
			if (!output.HasErrors)
			{
				// Each successful compile writes to a new temp file and loads it with LoadFile, so
				// assemblies loaded earlier stay loaded alongside the new one.
				var temp = Path.GetTempFileName();
				File.WriteAllBytes(temp, output.CompiledAssembly.BinaryImage);
				assembly = Assembly.LoadFile(temp);
				// need to set this, especially if compile called multiple times
				// assembly binary stream changes, whilst assembly name and hence underlying file name does not
				output.CompiledAssembly.AssemblyName.CodeBase = assembly.CodeBase;
			}
			else
			{
				// On failure the held assembly is left unchanged, and the error output is returned
				// to the caller.
				progressInfo?.AddLog(OperationProgressSourceLevels.Critical, "Failed to compile " + assemblyName);
			}

			return output;
		}
	}
}
