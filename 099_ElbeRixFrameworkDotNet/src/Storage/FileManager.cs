/*
 * Wraps System.IO file, directory and zip operations behind IFileManager so callers work with
 * paths and streams instead of the static APIs. Most members forward directly to File, Directory
 * or Path. The zip methods add a containment check on extraction and a build-then-reopen sequence
 * when creating an archive.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Threading.Tasks;

namespace ElbeRix.Framework.DotNet.Storage
{
    public class FileManager : IFileManager
    {
        public bool DirectoryExists(string directoryPath)
        {
            return System.IO.Directory.Exists(directoryPath);
        }

        public void EnsureDirectoryExists(string path)
        {
            if (!DirectoryExists(path))
            {
                System.IO.Directory.CreateDirectory(path);
            }
        }

        public bool FileExists(string filePath)
        {
            return File.Exists(filePath);
        }

        /// <summary>
        /// File.OpenWrite does not truncate an existing file, so SetLength(0) keeps bytes of a
        /// longer previous file from remaining after the new content; copying starts at the source
        /// stream's current position.
        /// </summary>
        public void WriteStreamToFile(Stream stream, string filePath)
        {
            using (FileStream file = File.OpenWrite(filePath))
            {
                file.SetLength(0);
                stream.CopyTo(file);
                file.Flush();
            }
        }

        /// <summary>
        /// Same truncation as WriteStreamToFile; the file is disposed only after streamFunc has
        /// completed.
        /// </summary>
        public async ValueTask StreamFuncToFile(Func<Stream, ValueTask> streamFunc, string filePath)
        {
            using (FileStream file = File.OpenWrite(filePath))
            {
                file.SetLength(0);
                await streamFunc(file);
            }
        }

        /// <summary>
        /// A null or empty directoryPath extracts into the current working directory.
        /// </summary>
        public void ExtractZipFileToDirectory(string zipFilePath, string directoryPath)
        {
            var basePath = Path.GetFullPath(string.IsNullOrEmpty(directoryPath) ? Directory.GetCurrentDirectory() : directoryPath);
            // The trailing separator makes the prefix test exact: without it a base of C:\out
            // would also accept C:\out2\a.txt.
            if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                basePath += Path.DirectorySeparatorChar;
            }

            using (var archive = ZipFile.OpenRead(zipFilePath))
            {
                foreach (var entry in archive.Entries)
                {
                    // GetFullPath resolves ".." segments, so an entry named ..\x.txt becomes a
                    // path outside basePath, fails the check below and stops extraction with an
                    // exception.
                    var destinationPath = Path.GetFullPath(Path.Combine(basePath, entry.FullName));
                    if (!destinationPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase))
                    {
                        throw new InvalidOperationException("Invalid file path.");
                    }

                    // An entry with an empty Name is a directory entry such as "docs/", so only
                    // the folder is created.
                    if (string.IsNullOrEmpty(entry.Name))
                    {
                        Directory.CreateDirectory(destinationPath);
                        continue;
                    }

                    Directory.CreateDirectory(Path.GetDirectoryName(destinationPath));
                    // ExtractToFile without the overwrite flag throws if the destination file
                    // already exists.
                    entry.ExtractToFile(destinationPath);
                }
            }
        }

        /// <summary>
        /// fileEntries pairs are (source file path, entry name); stringEntries pairs are (entry
        /// name, text content) and are written with the fastest compression level.
        /// </summary>
        public void CreateZipFile(Action<Stream> streamAction, string zipFilePath, IEnumerable<Tuple<string, string>> fileEntries, IEnumerable<Tuple<string, string>> stringEntries)
        {

            using (var fileStream = File.Create(zipFilePath))
            {
                // The archive must be disposed before the file is reopened below, because the
                // zip's central directory is written on disposal; leaveOpen leaves closing the
                // FileStream to the outer using.
                using (var archive = new ZipArchive(fileStream, ZipArchiveMode.Create, true))
                {

                    foreach (var fileEntry in fileEntries)
                    {
                        archive.CreateEntryFromFile(fileEntry.Item1, fileEntry.Item2);
                    }

                    foreach (var stringEntry in stringEntries)
                    {
                        var entry = archive.CreateEntry(stringEntry.Item1, CompressionLevel.Fastest);
                        using (var writer = new StreamWriter(entry.Open()))
                        {
                            writer.Write(stringEntry.Item2);
                            writer.Close();
                        }
                    }

                    //archive gets released after this point
                }
            }

            // The finished zip is reopened and handed to streamAction positioned at its start.
            using (FileStream zipFile = File.Open(zipFilePath, FileMode.Open))
            {
                streamAction(zipFile);
            }
        }

        public void DeleteDirectory(string directoryPath, bool recursive)
        {
            Directory.Delete(directoryPath, recursive);
        }

        public string ReadFileToString(string filePath)
        {
            using (FileStream fileStream = File.OpenRead(filePath))
            {
                using (var rdr = new StreamReader(fileStream))
                {
                    return rdr.ReadToEnd();
                }
            }
        }

        public string GetFileData(string filePath)
        {
            return File.ReadAllText(filePath);
        }

        public string GetFileNameWithoutExtension(string filePath)
        {
            return Path.GetFileNameWithoutExtension(filePath);
        }

        /// <summary>
        /// fileExtension is passed as a search pattern, so callers supply a wildcard such as
        /// "*.json".
        /// </summary>
        public string[] GetFilesFromPath(string folderPath, string fileExtension)
        {
            return Directory.GetFiles(folderPath, fileExtension);
        }

        /// <summary>
        /// For "C:\a\report.txt" and "summary" this returns "C:\a\summary.txt", keeping the
        /// directory and extension.
        /// </summary>
        public string GetFilePathWithNewName(string filePath, string newFileName)
        {
            string extension = Path.GetExtension(filePath);

            return Path.Combine(Path.GetDirectoryName(filePath), newFileName + extension);
        }

        public void SaveFile(string fileData, string filePath)
        {
            File.WriteAllText(filePath, fileData);
        }
    }
}
