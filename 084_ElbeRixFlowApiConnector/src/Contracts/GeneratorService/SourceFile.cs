namespace ElbeRix.Flow.ApiConnector.Contracts.GeneratorService
{
    using System;
    using System.IO;
    using System.Runtime.Serialization;

    using ElbeRix.Flow.ApiConnector.Compiler;
    using ElbeRix.Framework.Util;

    [DataContract(Namespace = "http://elberix.example/connector/apiconnector/compiler/data/1.0")]
    public class SourceFile : ISourceFile
    {
        internal const string CSharpFileSuffix = ".cs";
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// Gets whether this instance has a filename value that
        /// corresponds to a file type that contains C# code.
        /// </summary>
        public bool IsCSharpCodeFile => !string.IsNullOrEmpty(this.Name) && this.Name.EndsWith(CSharpFileSuffix, StringComparison.OrdinalIgnoreCase);

        [DataMember]
        public string Content { get; set; }

        /// <summary>
        /// Creates a temporary file with the <see cref="ISourceFile.Name"/> and <see cref="ISourceFile.Content"/> 
        /// of this instance.
        /// </summary>
        /// <returns>The full path to the temporary file that was copied.</returns>
        public string CreateTemporaryFileWithContent()
        {
            // A new folder per call, named by a short Guid, so calls never write into each other's
            // folder.
            string tempDirectory = Path.Combine(Path.GetTempPath(), System.Guid.NewGuid().ToShortGuid());
                
            if (!Directory.Exists(tempDirectory))
            {
                Directory.CreateDirectory(tempDirectory);
            }

            // The trailing separator makes the prefix test below reject a sibling folder that only
            // shares the same leading name.
            string baseDirectory = Path.GetFullPath(tempDirectory).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            // GetFullPath resolves ".." and rooted names, so the resolved path can be checked
            // against the base.
            string filePath = Path.GetFullPath(Path.Combine(baseDirectory, this.Name));

            // A name that resolves outside the temporary folder throws and nothing is written.
            if (!filePath.StartsWith(baseDirectory, StringComparison.OrdinalIgnoreCase))
            {
                throw new InvalidOperationException("The source file name '" + this.Name + "' does not resolve to a location inside the temporary directory.");
            }

            File.WriteAllText(filePath, this.Content);

            return filePath;
        }
    }
}
