/*
 * Holds a compiled assembly as its name and raw bytes, with an optional configuration the caller
 * attaches; LoadFromFile builds one from a DLL on disk.
 */
using System;
using System.Configuration;
using System.IO;
using System.Reflection;

namespace ElbeRix.Flow.ApiConnector.Compiler
{
    public class CompiledAssembly
    {
        public CompiledAssembly(AssemblyName assemblyName, byte[] binaryImage)
        {
            if (assemblyName == null)
            {
                throw new ArgumentNullException(nameof(assemblyName), "assemblyName is null.");
            }

            // Both checks run before any property is set, so a constructed instance always has a
            // name and at least one byte of image.
            if (binaryImage == null || binaryImage.Length == 0)
            {
                throw new ArgumentException("binaryImage is null or empty.", nameof(binaryImage));
            }

            AssemblyName = assemblyName;
            BinaryImage = binaryImage;
        }

        public AssemblyName AssemblyName { get; private set; }

        public byte[] BinaryImage { get; private set; }

        public Configuration AssemblyConfiguration { get; set; }

        public static CompiledAssembly LoadFromFile(string filePath)
        {
            // GetAssemblyName reads the identity from the file's metadata and the bytes are read
            // separately, so the file is opened twice.
            var assemblyName = AssemblyName.GetAssemblyName(filePath);
            var binaryImage = File.ReadAllBytes(filePath);

            return new CompiledAssembly(assemblyName, binaryImage);
        }
    }
}
