/*
 * Declares the file-system operations behind one interface: checking and creating directories,
 * writing streams or text to files, reading files, listing files by extension, deriving renamed
 * paths, and creating or extracting zip archives.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace ElbeRix.Framework.DotNet.Storage
{
    public interface IFileManager
    {
        bool DirectoryExists(string directoryPath);
        void EnsureDirectoryExists(string path);
        bool FileExists(string filePath);
        void WriteStreamToFile(Stream stream, string filePath);
        /// <summary>
        /// The asynchronous way to write: it takes a function that receives a Stream and returns a
        /// ValueTask.
        /// </summary>
        ValueTask StreamFuncToFile(Func<Stream, ValueTask> streamFunc, string filePath);
        void ExtractZipFileToDirectory(string zipFilePath, string directoryPath);
        void CreateZipFile(Action<Stream> streamAction, string zipFilePath, IEnumerable<Tuple<string, string>> fileEntries, IEnumerable<Tuple<string, string>> stringEntries);
        void DeleteDirectory(string directoryPath, bool recursive);
        string ReadFileToString(string filePath);
        string GetFileData(string filePath);
        string GetFileNameWithoutExtension(string filePath);
        string[] GetFilesFromPath(string folderPath, string fileExtension);
        string GetFilePathWithNewName(string filePath, string newFileName);
        void SaveFile(string fileData, string filePath);
    }
}
