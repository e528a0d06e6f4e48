/*
 * Compiles connector projects and generates web-service and REST connectors, writing the resulting
 * DLLs into private storage keyed by connector type and reporting compiler output in response
 * objects. Both generate methods first pick a version. They scan storage for DLLs whose names
 * start with the sanitized connector name plus a kind suffix, take the highest loaded assembly
 * version and bump its revision. The REST path may first unpack a gzip-compressed project through
 * a binder that limits which types are deserialized, then adds a generated assembly-info source
 * before compiling. In the two generate methods, exceptions are caught and turned into response
 * fields instead of propagating.
 */
using System;
using System.CodeDom.Compiler;
using System.Data;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Runtime.Serialization;
using System.Web.Hosting;
using System.Xml;
using ElbeRix.Flow.ApiConnector.Contracts.GeneratorService;
using ElbeRix.Flow.ApiConnector.WebServiceApi;
using ElbeRix.Flow.Connector;

namespace ElbeRix.Flow.ApiConnector.Compiler
{
    public class ConnectorGeneratorService : IConnectorGeneratorService
    {
        /// <summary>
        /// Suffix for web-service connector names. GetAssemblyName appends it, so "Order Api"
        /// becomes "Order_Api.WebServiceConnector", and version lookup sees only DLLs with this
        /// suffix.
        /// </summary>
        private readonly string WebServiceConnectorExtension = "WebServiceConnector";

        /// <summary>
        /// REST counterpart of the suffix above; it keeps REST and web-service DLLs of the same
        /// connector name apart in version lookup.
        /// </summary>
        private readonly string RestServiceConnectorExtension = "RestConnector";

        /// <summary>
        /// Compiles the request's project as given and passes the CodeDom results to the response;
        /// the error, warning and output arrays in the CompiledAssembly section stay empty here.
        /// Nothing is written to connector storage.
        /// </summary>
        public ProjectCompilationResponse CompileProject(ProjectCompilationRequest request)
        {
            var compilationResults = CSharpCompiler.CompileProject(request.Project, request.Project.AssemblyName);

            var compilationResponse = new ProjectCompilationResponse(compilationResults.CompilerResults)
            {
                CompiledAssembly = new CompiledAssemblyResults()
                {
                    CompilationResults = new Contracts.GeneratorService.CompilationResults()
                    {
                        Errors = Array.Empty<CompilerError>(),
                        Warnings = Array.Empty<CompilerError>(),
                        Output = Array.Empty<string>()
                    }
                }
            };

            // The image is copied only when it was requested and the build had no errors, and
            // CompiledAssembly is read only on that path. The configuration is exported whenever
            // it was requested and is present.
            if (request.RequestCompiledAssembly)
            {
                if (!compilationResults.HasErrors)
                    compilationResponse.CompiledAssembly.BinaryImage = compilationResults.CompiledAssembly.BinaryImage;

                if (compilationResults.CompiledAssembly?.AssemblyConfiguration != null)
                {
                    // The configuration is saved to a temp file, read back as text and deleted;
                    // GetTempFileName creates the empty file that SaveAs then overwrites.
                    string tempConfigFile = Path.GetTempFileName();

                    compilationResults.CompiledAssembly.AssemblyConfiguration.SaveAs(tempConfigFile);

                    compilationResponse.CompiledAssembly.AssemblyConfiguration = File.ReadAllText(tempConfigFile);

                    File.Delete(tempConfigFile);
                }
            }

            return compilationResponse;
        }

        /// <summary>
        /// Generates a client from a WSDL URI, stores its DLL under the next version and fills the
        /// response; failures inside the try block end up in the response.
        /// </summary>
        public WebServiceConnectorGenerationResponse GenerateAndInstallWebServiceConnector(
            WebServiceConnectorGeneratorRequest request)
        {
            var response = new WebServiceConnectorGenerationResponse()
            {
                CompiledAssembly = new CompiledAssemblyResults()
                {
                    CompilationResults = new Contracts.GeneratorService.CompilationResults()
                    {
                        Errors = new CompilerError[] {}, Warnings = new CompilerError[] {}, Output = new string[] { }
                    }
                },
                Errors = new string[] {}
            };

            try
            {
                // Storage is keyed by the connector type name. The version is computed before
                // generation so that it reaches the generator through generationParameters.
                var storage = new FlowConnectorPrivateStorage(request.ConnectorTypeName);
                var version = GetNextVersionOfConnector(storage, request.ConnectorName,
                    WebServiceConnectorExtension);

                var connectorGenerator = new WebServiceConnectorGenerator();

                var generationParameters = new ConnectorGenerationParameters
                {
                    Version = version,
                    Namespace = GetAssemblyName(request.ConnectorName, WebServiceConnectorExtension)
                };

                // Credentials for fetching metadata are built only when a user name is given;
                // password and domain are passed as they are, and with no user the generator gets
                // null.
                var mexHttpCredential = !string.IsNullOrWhiteSpace(request.WsdlOptions.MexHttpCredentialUser)
                    ? new NetworkCredential(request.WsdlOptions.MexHttpCredentialUser,
                        request.WsdlOptions.MexHttpCredentialPassword, request.WsdlOptions.MexHttpCredentialDomain)
                    : null;

                var connector = connectorGenerator.GenerateConnector(null, new Uri(request.WsdlOptions.WsdlUri),
                    mexHttpCredential,
                    generationParameters);

                // The configuration is first saved through a file in connector storage: an empty
                // file is written, overwritten by SaveAs, read back and deleted. If any of those
                // steps fails, it is saved instead under the web app's ~/Data/Connectors folder
                // with a .config extension.
                if (connector.AssemblyConfiguration != null)
                {
                    try
                    {
                        var tempFileName = Guid.NewGuid().ToString("N");
                        storage.WriteAllText(tempFileName, "");
                        connector.AssemblyConfiguration.SaveAs(storage.GetAbsolutPath(tempFileName));
                        response.CompiledAssembly.AssemblyConfiguration =
                            File.ReadAllText(storage.GetAbsolutPath(tempFileName));
                        storage.Delete(tempFileName);
                    }
                    catch
                    {
                        // MapPath returns null when not running under ASP.NET hosting, which leads
                        // to the exception below; the outer handler then reports it in
                        // response.Errors.
                        var webApplicationPath = HostingEnvironment.MapPath("~/Data/Connectors");

                        if (webApplicationPath == null)
                            throw new Exception("Could not find location to store config file");

                        var tempFileName = Path.Combine(webApplicationPath, Guid.NewGuid().ToString("N")) + ".config";

                        connector.AssemblyConfiguration.SaveAs(tempFileName);

                        response.CompiledAssembly.AssemblyConfiguration = File.ReadAllText(tempFileName);

                        File.Delete(tempFileName);
                    }
                }

                // The file name is built from the same suffixed name and version that were passed
                // to the generator.
                var assemblyName =
                    CSharpCompiler.GetAssemblyName(GetAssemblyName(request.ConnectorName, WebServiceConnectorExtension),
                        version).Name;
                using (var outputStream = storage.OpenWrite(assemblyName + ".dll"))
                {
                    outputStream.Write(connector.BinaryImage, 0, connector.BinaryImage.Length);
                }

                response.CompiledAssembly.AssemblyVersion = version;
                // The DLL is stored whether or not the caller asked for it; the bytes go back in
                // the response only on request.
                if (request.RequestCompiledAssembly)
                    response.CompiledAssembly.BinaryImage = connector.BinaryImage;
            }

            catch (CompilationErrorException exc)
            {
                // Compilation failures are reported as output, native return value and diagnostics
                // rather than as a message in response.Errors.
                response.CompiledAssembly.CompilationResults.Output = new string[exc.CompilationResults.Output.Count];
                exc.CompilationResults.Output.CopyTo(response.CompiledAssembly.CompilationResults.Output, 0);
                response.CompiledAssembly.CompilationResults.NativeCompilerReturnValue =
                    exc.CompilationResults.NativeCompilerReturnValue;

                var errors = exc.CompilationResults.Errors.ToArray();

                response.CompiledAssembly.CompilationResults.Warnings =
                    errors.Where(err => err.IsWarning).ToArray();
                response.CompiledAssembly.CompilationResults.Errors =
                    errors.Where(err => !err.IsWarning).ToArray();
            }
            catch (Exception exc)
            {
                // Any other failure, such as a malformed WSDL URI or a storage error, becomes a
                // single message.
                response.Errors = new string[] { exc.Message };
            }

            return response;
        }

        /// <summary>
        /// Compiles a REST connector project with added version info, stores the DLL in connector
        /// storage on success and reports compiler output either way.
        /// </summary>
        public RestServiceConnectorGenerationResponse GenerateAndInstallRestConnector(
            RestServiceConnectorGeneratorRequest request)
        {
            var response = new RestServiceConnectorGenerationResponse()
            {
                CompiledAssembly = new CompiledAssemblyResults()
                {
                    CompilationResults = new Contracts.GeneratorService.CompilationResults()
                    {
                        Errors = new CompilerError[] {}, Warnings = new CompilerError[] {}, Output = new string[] { }
                    }
                },
                Errors = new string[] {}
            };

            try
            {
                // A project object in the request takes precedence; the compressed form,
                // gzip-compressed XML, is used only when no project object was sent.
                if (request.Project == null && request.CompressedProject != null)
                {
                    using (var stream = new MemoryStream(request.CompressedProject))
                    using (var gzStream = new GZipStream(stream, CompressionMode.Decompress))
                    {
                        var reader = XmlReader.Create(new StreamReader(gzStream));
                        // The designer sends the project as NetDataContractSerializer XML; the
                        // binder admits only the types a project holds.
                        var serializer = new NetDataContractSerializer { Binder = new ConnectorProjectBinder() };

                        // The as cast yields null for any other root type, which then fails the
                        // Missing project check.
                        request.Project = serializer.ReadObject(reader) as ConnectorProject;
                    }
                }


                if (request.Project == null)
                {
                    throw new Exception("Missing project");
                }

                var storage = new FlowConnectorPrivateStorage(request.ConnectorTypeName);
                var version = GetNextVersionOfConnector(storage, request.ConnectorName,
                    RestServiceConnectorExtension);

                if (request.TargetVersion != default(Version))
                {
                    if (request.TargetVersion > version)
                        version = request.TargetVersion;
                }

                var assemblyName =
                    CSharpCompiler.GetAssemblyName(GetAssemblyName(request.ConnectorName, RestServiceConnectorExtension),
                        version).Name;

                var generationParameters = new ConnectorGenerationParameters
                {
                    Version = version,
                    Namespace = GetAssemblyName(request.ConnectorName, RestServiceConnectorExtension)
                };

                var compiler = new DefaultCompiler();

                var project = request.Project;
                // The generated source carries the namespace, the version and a description. It is
                // added to request.Project itself as <namespace>.Version.cs, so it is compiled
                // alongside the designer's files.
                var assemblyInfoSource = compiler.GetAssemblyInfoSource(generationParameters.Namespace,
                    generationParameters.Version,
                    "Generated REST Client");

                project.AddSourceFile(generationParameters.Namespace + ".Version.cs", assemblyInfoSource);

                // Computed from the same inputs as assemblyName above, because the namespace is
                // the suffixed connector name and the version is the chosen one.
                var compilerAsemblyName =
                    CSharpCompiler.GetAssemblyName(generationParameters.Namespace, generationParameters.Version).Name;

                var compilationResult =
                    CSharpCompiler.CompileProject(compiler, project, compilerAsemblyName);


                // On errors nothing is written and PathToGeneratedConnectorAssembly stays unset.
                // On success it holds the relative name while writing and is then replaced by the
                // absolute path.
                if (!compilationResult.HasErrors)
                {
                    response.PathToGeneratedConnectorAssembly = assemblyName + ".dll";
                    using (var outputStream = storage.OpenWrite(response.PathToGeneratedConnectorAssembly))
                    {
                        outputStream.Write(compilationResult.CompiledAssembly.BinaryImage, 0,
                            compilationResult.CompiledAssembly.BinaryImage.Length);
                    }

                    response.CompiledAssembly.AssemblyVersion = version;
                    if (request.RequestCompiledAssembly)
                        response.CompiledAssembly.BinaryImage = compilationResult.CompiledAssembly.BinaryImage;

                    response.PathToGeneratedConnectorAssembly =
                        storage.GetAbsolutPath(response.PathToGeneratedConnectorAssembly);
                }

                // Output and diagnostics are copied whether or not compilation succeeded, so a
                // failed build still returns its compiler output.
                response.CompiledAssembly.CompilationResults.Output =
                    new string[compilationResult.Output.Count];
                compilationResult.Output.CopyTo(response.CompiledAssembly.CompilationResults.Output, 0);
                response.CompiledAssembly.CompilationResults.NativeCompilerReturnValue =
                    compilationResult.NativeCompilerReturnValue;

                var errors = compilationResult.Errors.ToArray();
                response.CompiledAssembly.CompilationResults.Warnings =
                    errors.Where(err => err.IsWarning).ToArray();
                response.CompiledAssembly.CompilationResults.Errors =
                    errors.Where(err => !err.IsWarning).ToArray();
            }
            catch (Exception exc)
            {
                response.Errors = new string[] { exc.Message };
            }

            return response;
        }

        public Version GetNextVersionOfConnector(IFlowConnectorPrivateStorage storage, string name,
            string connectorExtension)
        {
            var currentVersion = GetCurrentVersionOfConnectorOrNull(storage, name, connectorExtension);

            if (currentVersion == null)
                return new Version(1, 0, 0, 0);

            return new Version(currentVersion.Major, currentVersion.Minor, currentVersion.Build,
                currentVersion.Revision + 1);
        }

        public Version GetCurrentVersionOfConnectorOrNull(IFlowConnectorPrivateStorage storage, string name,
            string connectorExtension)
        {
            // Matches the suffixed, sanitized name as a prefix and .dll as the ending, then takes
            // the highest version by Version comparison.
            var existingConnectors = storage.FileNames
                .Where(f => f.StartsWith(GetAssemblyName(name, connectorExtension)) && f.EndsWith(".dll"))
                .ToArray();


            if (!existingConnectors.Any())
                return null;

            // Assembly.LoadFile loads each matching DLL into the current process to read its
            // version; a file that is not a valid assembly throws here.
            return existingConnectors.Max(existingConnector =>
                Assembly.LoadFile(storage.GetAbsolutPath(existingConnector)).GetName().Version);
        }

        /// <summary>
        /// Drops characters not allowed in file names, then turns spaces into underscores. Example:
        /// "My Api/v2" with suffix RestConnector gives "My_Apiv2.RestConnector".
        /// </summary>
        public string GetAssemblyName(string connectorName, string connectorExtension)
        {
            var invalidChars = Path.GetInvalidFileNameChars();

            var name = new string(connectorName.Where(c => !invalidChars.Contains(c)).ToArray());

            return name.Replace(" ", "_") + "." + connectorExtension;
        }

        /// <summary>
        /// Limits which types NetDataContractSerializer may create while reading a project; any
        /// other type name in the XML stops deserialization with a SerializationException.
        /// </summary>
        private sealed class ConnectorProjectBinder : SerializationBinder
        {
            private static readonly Type[] ProjectTypes =
            {
                typeof(ConnectorProject), typeof(SourceFile), typeof(AssemblyReference),
                typeof(System.Collections.Generic.List<ISourceFile>), typeof(System.Collections.Generic.List<AssemblyReference>)
            };

            public override Type BindToType(string assemblyName, string typeName)
            {
                // Assembly versions in generic arguments are ignored, as designer and server may differ.
                var type = ProjectTypes.FirstOrDefault(t => WithoutVersion(t.FullName) == WithoutVersion(typeName));
                return type ?? throw new SerializationException("Unexpected type in the connector project: " + typeName);
            }

            /// <summary>
            /// When no closing bracket follows the match, as in a plain type name that carries a
            /// version, everything from the version to the end of the string is removed.
            /// </summary>
            private static string WithoutVersion(string typeName) =>
                System.Text.RegularExpressions.Regex.Replace(typeName, @", Version=[^\]]*", string.Empty);
        }
    }
}
