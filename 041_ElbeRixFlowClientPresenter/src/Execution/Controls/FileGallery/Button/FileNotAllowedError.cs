/*
 * Describes rejected files: the skipped extensions and the list of allowed ones.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.FileGallery.Button;

public class FileNotAllowedError
{
    /// <summary>
    /// The default set compares case-insensitively, so .PNG and .png count as one entry; a set
    /// assigned at init brings its own comparer.
    /// </summary>
    public IReadOnlySet<string> SkippedFileExtensions { get; init; } =
        new HashSet<string>(StringComparer.OrdinalIgnoreCase);

    public IReadOnlyList<string> AllowedFileExtensions { get; init; } = [];
}
