/*
 * Holds a source file's name and content and can write them to a temporary file.
 */
namespace ElbeRix.Flow.ApiConnector.Compiler
{
    public interface ISourceFile
    {
        string Name { get; set; }
        string Content { get; set; }
        string CreateTemporaryFileWithContent();
    }
}
