/*
 * Compiles C# source files into a DLL and resolves the assemblies they reference to files on disk.
 * CompileProject writes a project's files to temporary files, builds AssemblyName references with
 * expanded codebases, and passes both to an ICompiler, which usually ends in GenerateAssemblyDll.
 * Each reference is matched first against assemblies already loaded in the current AppDomain. If
 * none matches, it is looked up by its codebase file, and last through MSBuild's
 * ResolveAssemblyReference task. The compiled DLL is written to a temporary directory and loaded
 * from there before that directory is deleted.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Web.Hosting;
using Microsoft.Build.Utilities;
using ElbeRix.Framework.Diagnostic;

namespace ElbeRix.Flow.ApiConnector.Compiler
{
    public static class CSharpCompiler
    {
        /// <summary>
        /// The task requires a build engine; this one discards every log event, so resolution
        /// diagnostics are not kept.
        /// </summary>
        private static readonly Microsoft.Build.Framework.IBuildEngine EmptyEngine = new EmptyBuildEngine();

        public static void ThrowCompilationException(CompilationResults compilationResults, string assemblyName)
        {
            StringBuilder errorText = new StringBuilder();
            // The header is followed by each compiler error's text appended with a line break.
            errorText.AppendFormat("Compilation of assembly [{0}] failed.", assemblyName);
            compilationResults.Errors.ToList().ForEach(delegate (CompilerError error)
            {
                errorText.AppendLine(error.ErrorText);
            });
            throw new CompilationErrorException(errorText.ToString(), compilationResults);
        }

        /// <summary>
        /// Options are joined with trailing spaces. For example, ["/optimize", "/unsafe"] becomes
        /// "/optimize /unsafe ". A key file path has its quotes escaped and is wrapped in quotes as
        /// /keyfile:"...".
        /// </summary>
        public static CompilationResults GenerateAssemblyDll(string[] sourceFiles, IEnumerable<AssemblyName> assemblyReferences, string assemblyName = null, IEnumerable<string> compilerOptionsOrNull = null, string[] embeddedResourcesOrNull = null, string keyFileOrNull = null)
        {
            // Create a unique guid linked subdirectory within the temp directory (e.g. .../AppData/Local/Temp/0c08361a8fd145be8f1c394f65bd9.../)
            var tempOutputDir = new DirectoryInfo(Path.GetTempPath()).CreateSubdirectory(Guid.NewGuid().ToString("N"));

            var compilerParameters = new CompilerParameters { CompilerOptions = string.Empty };

            if (compilerOptionsOrNull != null)
            {
                compilerOptionsOrNull.ToList().ForEach(delegate (string option)
                {
                    compilerParameters.CompilerOptions = compilerParameters.CompilerOptions + option + " ";
                });
            }

            if (!string.IsNullOrWhiteSpace(keyFileOrNull))
            {
                compilerParameters.CompilerOptions = compilerParameters.CompilerOptions + " /keyfile:\"" + keyFileOrNull.Replace("\"", "\\\"") + "\"";
            }

            try
            {
                if (assemblyReferences != null)
                {
                    foreach (AssemblyName assemblyReference in assemblyReferences)
                    {
                        // mscorlib is skipped, so it is never resolved or added as an explicit
                        // reference.
                        if (!assemblyReference.Name.Equals("mscorlib"))
                        {
                            // Resolution can throw FileNotFoundException, which leaves this method
                            // before compiling; the finally block still removes the temp
                            // directory.
                            compilerParameters.ReferencedAssemblies.Add(GetCodeBaseAsLocalPath(ResolveAssemblyNameWithCodebase(assemblyReference)));
                        }
                    }
                }

                if (embeddedResourcesOrNull != null)
                {
                    compilerParameters.EmbeddedResources.AddRange(embeddedResourcesOrNull);
                }

                var codeProvider = new Microsoft.CSharp.CSharpCodeProvider(new Dictionary<string, string> { { "CompilerVersion", "v4.0" } });
                compilerParameters.IncludeDebugInformation = false;
                compilerParameters.GenerateExecutable = false;
                if (assemblyName == null)
                {
                    // Without a name, a random GUID in "N" format is used, so each call writes a
                    // distinct file.
                    assemblyName = Guid.NewGuid().ToString("N");
                }
                compilerParameters.OutputAssembly = System.IO.Path.Combine(tempOutputDir.FullName, assemblyName) + ".dll";
                compilerParameters.GenerateInMemory = false;
                var compilerResults = codeProvider.CompileAssemblyFromFile(compilerParameters, sourceFiles);
                CompiledAssembly compiledAssembly = null;
                if (!compilerResults.Errors.HasErrors)
                {
                    // The assembly is loaded only when there are no errors, and before the finally
                    // block deletes the directory that holds the DLL.
                    compiledAssembly = CompiledAssembly.LoadFromFile(compilerResults.PathToAssembly);
                }

                return new CompilationResults(compilerResults, compiledAssembly);
            }
            finally
            {
                // Delete the temporary output directory
                try
                {
                    if (Directory.Exists(tempOutputDir.FullName))
                    {
                        // Deletion failures are swallowed so that cleanup never replaces the
                        // compilation result or an exception already in flight.
                        Directory.Delete(tempOutputDir.FullName, true);
                    }
                }
                catch
                {
                    // If you don't care about the directory deletion you don't have to worry about the exception
                }
            }
        }
        /// <summary>
        /// This mutates the caller's AssemblyName by rewriting its CodeBase to a local path. An
        /// already loaded matching assembly wins, and its own name, with its location, is returned.
        /// After that comes a lookup by file and then by MSBuild; if none succeeds, it throws.
        /// </summary>
        private static AssemblyName ResolveAssemblyNameWithCodebase(AssemblyName assemblyReference)
        {
            assemblyReference.CodeBase = GetCodeBaseAsLocalPath(assemblyReference);
            Assembly assembly = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(assembly2 => IsCloseEnoughMatch(assemblyReference, assembly2.GetName()));
            if (assembly != null)
            {
                return assembly.GetName();
            }
            if (ResolveCodeBase(ref assemblyReference))
            {
                return assemblyReference;
            }
            throw new FileNotFoundException("Failed to resolve codebase for assembly " + assemblyReference.FullName);
        }

        static internal string ExpandCodeBase(string codebase)
        {
            if (codebase != null && codebase.Contains("%CURRENTDIR%"))
            {
                try
                {
                    // "%CURRENTDIR%" is replaced with the web application's bin folder; if that
                    // mapping throws, the codebase is returned unchanged.
                    return codebase.Replace("%CURRENTDIR%", HostingEnvironment.MapPath("~/bin"));
                }
                catch { }
            }
            return codebase;
        }
        public static string GetCodeBaseAsLocalPath(AssemblyName assemblyName)
        {
            if (assemblyName?.CodeBase == null)
            {
                return null;
            }
            try
            {
                return new Uri(assemblyName.CodeBase, UriKind.RelativeOrAbsolute).LocalPath;
            }
            catch
            {
                return assemblyName.CodeBase;
            }
        }

        /// <summary>
        /// Each part the source leaves unspecified acts as a wildcard: a null public key token, a
        /// null version, a null culture or a None architecture. For example, a source with only
        /// Name "X" matches any loaded assembly named "X". Name comparison is case-sensitive.
        /// </summary>
        private static bool IsCloseEnoughMatch(AssemblyName source, AssemblyName target)
        {
            if (target.Name.Equals(source.Name) && (source.GetPublicKeyToken() == null || source.GetPublicKeyToken().SequenceEqual(target.GetPublicKeyToken())) && (source.Version == null || source.Version.Equals(target.Version)))
            {
                if (source.CultureInfo == null || source.CultureInfo.Equals(target.CultureInfo))
                {
                    if (source.ProcessorArchitecture != System.Reflection.ProcessorArchitecture.None)
                    {
                        return source.ProcessorArchitecture.Equals(target.ProcessorArchitecture);
                    }
                    return true;
                }
            }
            return false;
        }

        private static bool ResolveCodeBase(ref AssemblyName assemblyName)
        {
            if (!string.IsNullOrEmpty(assemblyName.CodeBase))
            {
                // An absolute URI is reduced to its local path. A relative one is kept and checked
                // against the current directory by File.Exists.
                Uri uri = new Uri(assemblyName.CodeBase, UriKind.RelativeOrAbsolute);
                if (uri.IsAbsoluteUri)
                {
                    assemblyName.CodeBase = uri.LocalPath;
                }
                if (File.Exists(assemblyName.CodeBase))
                {
                    return true;
                }
            }
            // If the codebase is missing or points to no file, the full name is handed to MSBuild
            // resolution. When that resolution finds a path, it replaces the CodeBase.
            string assemblyLocation = GetAssemblyLocation(assemblyName);
            if (assemblyLocation != null)
            {
                assemblyName.CodeBase = assemblyLocation;
            }
            return assemblyLocation != null;
        }

        public static string GetAssemblyLocation(AssemblyName name)
        {
            // Returns null when MSBuild resolves nothing for the name.
            return ResolveAssemblyPaths(new string[] { name.FullName }).FirstOrDefault();
        }

        public static string[] ResolveAssemblyPaths(string[] references)
        {
            // The resolution runs over the given names, searching candidate files, hint paths,
            // framework directories, the GAC, raw file names, assembly folders and finally the
            // process's current directory, in that order. Framework references ignore version, and
            // the target architecture is fixed at x86.
            var resolveAssemblyReference = new Microsoft.Build.Tasks.ResolveAssemblyReference
            {
                BuildEngine = EmptyEngine,
                IgnoreVersionForFrameworkReferences = true,
                TargetFrameworkVersion = TargetFramework.Value,
                TargetedRuntimeVersion = TargetFramework.Value,
                TargetFrameworkDirectories = new string[0],
                Assemblies = references.Select(r => new TaskItem(r)).ToArray(),

                AutoUnify = true,
                SearchPaths = new[]
                {
                    "{CandidateAssemblyFiles}",
                    "{HintPathFromItem}",
                    "{TargetFrameworkDirectory}",
                    "{GAC}",
                    "{RawFileName}",
                    "{AssemblyFolders}",
                    Environment.CurrentDirectory
                },
                AllowedAssemblyExtensions = new[] { ".exe", ".dll" },
                TargetProcessorArchitecture = "x86"
            };

            if (!resolveAssemblyReference.Execute())
            {
                // Because the engine drops all logs, the message lists only the requested names,
                // not the reason for failure.
                throw new Exception("Error resolving references\r\n" + string.Join("\r\n", references));
            }

            // There can be fewer results than inputs; only files the task actually resolved are
            // returned.
            return resolveAssemblyReference.ResolvedFiles.Select(t => t.ItemSpec).ToArray();
        }


        private class EmptyBuildEngine : Microsoft.Build.Framework.IBuildEngine
        {
            public bool BuildProjectFile(string projectFileName, string[] targetNames, System.Collections.IDictionary globalProperties, System.Collections.IDictionary targetOutputs)
            {
                return true;
            }

            public int ColumnNumberOfTaskNode { get { return 1; } }

            public bool ContinueOnError { get { return true; } }

            public int LineNumberOfTaskNode { get { return 1; } }

            public void LogCustomEvent(Microsoft.Build.Framework.CustomBuildEventArgs e)
            {
            }

            public void LogErrorEvent(Microsoft.Build.Framework.BuildErrorEventArgs e)
            {
            }

            public void LogMessageEvent(Microsoft.Build.Framework.BuildMessageEventArgs e)
            {
            }

            public void LogWarningEvent(Microsoft.Build.Framework.BuildWarningEventArgs e)
            {
            }

            public string ProjectFileOfTaskNode { get { return ""; } }
        }

        public static AssemblyName GetAssemblyName(string _namespace, Version version)
        {
            var assemblyName = $"{_namespace}.{version.Major}.{version.Minor}.{version.Build}.{version.Revision}";
            var addinAssemblyName = new AssemblyName { Name = assemblyName, Version = version };
            addinAssemblyName.SetPublicKey(new byte[0]);
            return addinAssemblyName;
        }

        public static CompilationResults CompileProject(IProject project, string assemblyName = null, IOperationProgressInfo progressInfo = null)
        {
            return CompileProject(new DefaultCompiler(), project, assemblyName, progressInfo);
        }
        public static CompilationResults CompileProject(ICompiler compiler, IProject project, string assemblyName = null, IOperationProgressInfo progressInfo = null)
        {
            // Each project file is materialised as a temporary file, because GenerateAssemblyDll
            // compiles from paths.
            var sourceFiles = project.Files.Select(sourceFile => sourceFile.CreateTemporaryFileWithContent()).ToArray();
            var references = project.References.Select(r => new AssemblyName(r.Name) { CodeBase = ExpandCodeBase(r.Codebase) }).ToArray();

            var result = compiler.Compile(sourceFiles, references, assemblyName, progressInfo);

            // clean up the temporary files:
            try
            {
                // Only IOException is ignored here, so other delete failures, such as access
                // denied, still propagate.
                sourceFiles.Where(System.IO.File.Exists).ToList().ForEach(System.IO.File.Delete);
            }
            catch (IOException)
            {
                // ignore, it largely irrelevant if this step succeeds
            }

            return result;
        }

        /// <summary>
        /// The value is read once from this assembly's TargetFrameworkAttribute. For example,
        /// ".NETFramework,Version=v4.7.2" yields "v4.7.2". Without the attribute or a regex match,
        /// it falls back to "v4.8".
        /// </summary>
        private static readonly Lazy<string> TargetFramework = new Lazy<string>(() =>
        {
            var framework = Assembly.GetAssembly(typeof(EmptyBuildEngine)).GetCustomAttributes(false)
                .OfType<System.Runtime.Versioning.TargetFrameworkAttribute>().FirstOrDefault();
            if (framework != null)
            {
                var match = System.Text.RegularExpressions.Regex.Match(framework.FrameworkName, ".*Version=([Vv1-9\\.]*)(?:,.*|$)",
                    System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                if (match.Success)
                {
                    return match.Groups[1].Value;
                }
            }

            return "v4.8";
        });
    }
}
