namespace ElbeRix.Common
{
    /// <summary>
    /// Binary content that carries its file name and MIME type with it.
    /// </summary>
    public interface IBinary
    {
        string MimeType { get; set; }

        string FileName { get; set; }
    }
}
