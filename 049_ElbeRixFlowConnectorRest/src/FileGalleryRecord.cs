using System.IO;

namespace ElbeRix.Connector.Generated.Rest
{
    /// <summary>
    /// A file of a file-gallery parameter: sent as a multipart form part under its file name.
    /// </summary>
    public class FileGalleryRecord
    {
        public string filename { get; set; }

        public Stream data { get; set; }
    }
}
