/*
 * Declares checking for an input data folder, listing files and reading a file's text.
 */
namespace Elberix.Flow.Client.Portal2.Services.InputDataFeed;

public interface IInputDataFileManager
{
    bool InputDataFolderExists();

    IEnumerable<FileInfo> GetAllFiles();

    string GetFileContent(FileInfo file);
}
