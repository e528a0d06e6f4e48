/*
 * Builds a connector assembly from a web service's WSDL in two compile passes over one project.
 * GenerateConnector sets a default version and calls BuildAssemblies. That step downloads the WSDL
 * and generates proxy source, adds an assembly info file, and compiles the project with the web
 * service compiler. It then generates connector source against the compiled proxy assembly,
 * replaces the project references, adds the new files, and compiles again with the connector
 * compiler. A compile error in either pass throws, and the configuration produced by the WSDL
 * download is attached to the final assembly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.ServiceModel.Description;

using ElbeRix.Flow.ApiConnector.AssemblyApi;
using ElbeRix.Flow.ApiConnector.Compiler;
using ElbeRix.Flow.ApiConnector.Contracts.GeneratorService;
using ElbeRix.Flow.ApiConnector.WebServiceApi.Compile;
using ElbeRix.Framework.Diagnostic;
using CompilationResults = ElbeRix.Flow.ApiConnector.Compiler.CompilationResults;

namespace ElbeRix.Flow.ApiConnector.WebServiceApi
{
	public class WebServiceConnectorGenerator
	{
		#region Methods

		public CompiledAssembly GenerateConnector(IOperationProgressInfo progressInfo, Uri wsUri, ICredentials mexHttpCredentials, ConnectorGenerationParameters generationParameters)
		{
			if (generationParameters.Version == null)
			{
				generationParameters.Version = new Version(1, 0, 0, 0);
			}
			var _namespace = generationParameters.Namespace;
			WsConnectorCompiler wsCompiler = new WsConnectorCompiler();
			InternalCompilationResult internalCompilationResult = BuildAssemblies(wsCompiler, _namespace, wsUri, mexHttpCredentials, progressInfo, generationParameters);
			return internalCompilationResult.ConnectorCompiledAssembly;
		}

		private InternalCompilationResult BuildAssemblies(ICompiler connectorCompiler, string codeNamespace, Uri wsUri, ICredentials mexHttpCredentials, IOperationProgressInfo progressInfo, ConnectorGenerationParameters generationParameters)
		{
			InternalCompilationResult internalCompilationResult = new InternalCompilationResult();
			WsCompiler webServiceCompiler = new WsCompiler();
			WsConnectorCodeGenerator connectorCodeGenerator = new WsConnectorCodeGenerator();

			PortAddressLocation[] portAddresses;
			string serviceName;
			System.Configuration.Configuration configuration;
			// The port addresses, service name and configuration from the WSDL download are held
			// for later: the first two feed connector source generation and the configuration goes
			// onto the final assembly.
			internalCompilationResult.WSProject = GetWebServiceProject(connectorCodeGenerator, codeNamespace, progressInfo, wsUri, mexHttpCredentials, out portAddresses, out serviceName, out configuration);

			var assemblyInfo = webServiceCompiler.GetAssemblyInfoSource(generationParameters.Namespace, generationParameters.Version, "Assembly generated from wsdl. Uri: " + wsUri);

			internalCompilationResult.WSProject.AddSourceFile(codeNamespace + ".Version.cs", assemblyInfo);

			// First pass: the proxy source and the version file are compiled under the name
			// derived from namespace and version, e.g. namespace "My.Ws" with version 1.0.0.0.
			CompilationResults results = CompileWebservice(CSharpCompiler.GetAssemblyName(generationParameters.Namespace, generationParameters.Version).Name, webServiceCompiler, internalCompilationResult.WSProject, progressInfo);
			if (results.HasErrors == true)
			{
				CSharpCompiler.ThrowCompilationException(results, generationParameters.Namespace);
			}
			internalCompilationResult.WebServiceCompiledAssembly = results.CompiledAssembly;

			IEnumerable<System.Reflection.AssemblyName> references;
			// Connector source is generated against the proxy assembly just compiled; it returns
			// (file name, content) pairs plus, through the out parameter, the references the
			// connector project needs.
			var toAdd = connectorCodeGenerator.GenerateConnectorSource(codeNamespace, webServiceCompiler, internalCompilationResult.WebServiceCompiledAssembly.AssemblyName, portAddresses, progressInfo, serviceName, generationParameters, out references);

			// The reference list is assigned, not appended, so the WSDL references set in
			// GetWebServiceProject are kept only if this list contains them.
			internalCompilationResult.WSProject.References = references.Select(AssemblyReference.FromAssemblyName).ToList();

			// The connector files join the same project that still holds the proxy and version
			// sources, so the second compile builds all of them together.
			foreach (var tf in toAdd)
			{
				internalCompilationResult.WSProject.AddSourceFile(tf.Item1, tf.Item2);
			}

			// Second pass under the same assembly name as the first, using the connector compiler
			// passed in from GenerateConnector.
			results = CSharpCompiler.CompileProject(connectorCompiler, internalCompilationResult.WSProject, CSharpCompiler.GetAssemblyName(generationParameters.Namespace, generationParameters.Version).Name, progressInfo);
			if (results.HasErrors == true)
			{
				CSharpCompiler.ThrowCompilationException(results, CSharpCompiler.GetAssemblyName(generationParameters.Namespace, generationParameters.Version).Name);
			}
			internalCompilationResult.ConnectorCompiledAssembly = results.CompiledAssembly;
			internalCompilationResult.ConnectorCompiledAssembly.AssemblyConfiguration = configuration;
			return internalCompilationResult;
		}

		private IProject GetWebServiceProject(WsConnectorCodeGenerator codeGenerator, string _namespace, IOperationProgressInfo progressInfo, Uri wsUri, ICredentials mexHttpCredentials, out PortAddressLocation[] portAddresses, out string serviceName, out System.Configuration.Configuration configuration)
		{
			var code = codeGenerator.DownloadWSDLAndGenerateSourceCode(_namespace, wsUri, mexHttpCredentials, progressInfo, out portAddresses, out serviceName, out configuration);

			// The proxy project starts with the WSDL assembly references and one source file named
			// after the namespace, e.g. "My.Ws.cs".
			IProject ret = new ConnectorProject();
			ret.References = WsCompiler.GetWsdlAssemblyReferences().Select(AssemblyReference.FromAssemblyName).ToList();

			ret.AddSourceFile(_namespace + ".cs", code);

			return ret;
		}
		internal static CompilationResults CompileWebservice(string assemblyName, IWsCompiler wsCompiler, IProject wsProject, IOperationProgressInfo progressInfo)
		{
			#region parameter check
			// Only these three arguments are checked; progressInfo is passed on to the compiler as
			// given.
			if (assemblyName == null) throw new ArgumentNullException(nameof(assemblyName));
			if (wsCompiler == null) throw new ArgumentNullException(nameof(wsCompiler));
			if (wsProject == null) throw new ArgumentNullException(nameof(wsProject));
			#endregion
			// Each project file is written to a temporary file, because the compiler is handed
			// file paths rather than source text.
			string[] wsSourceFileArry = wsProject.Files.Select(sourceFile => sourceFile.CreateTemporaryFileWithContent()).ToArray();
			// Project references are turned into AssemblyName values that carry only Name and
			// CodeBase.
			CompilationResults results = wsCompiler.Compile(wsSourceFileArry, wsProject.References.Select(aref => new System.Reflection.AssemblyName { Name = aref.Name, CodeBase = aref.Codebase }).ToArray(), assemblyName, progressInfo);

			try
			{
				// Temporary files are deleted once compilation finishes; an IOException during
				// deletion is ignored so the results are still returned, while other exceptions
				// propagate.
				wsSourceFileArry.Where(File.Exists).ToList().ForEach(File.Delete);
			}
			catch (IOException)
			{}
			return results;
		}

		#endregion

		/// <summary>
		/// Carries the project and both compiled assemblies between the build steps; only
		/// ConnectorCompiledAssembly is returned from the class.
		/// </summary>
		private class InternalCompilationResult
		{
			public IProject WSProject { get; set; }
			public CompiledAssembly WebServiceCompiledAssembly { get; set; }
			public CompiledAssembly ConnectorCompiledAssembly { get; set; }
			public InternalCompilationResult()
			{}
		}
	}
}
