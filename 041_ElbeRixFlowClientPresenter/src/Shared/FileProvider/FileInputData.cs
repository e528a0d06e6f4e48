/*
 * Describes one input file: its path, name, extension, size, whether it is temporary, and an
 * optional way to open it.
 */
using ElbeRix.Framework.Util;
using System;
using System.IO;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.Presenter.Shared.FileProvider
{
    public class FileInputData
    {
        public string FilePath { get; set; } = string.Empty;
        public string FileExtension { get; set; } = string.Empty;
        public string FileName { get; set; } = string.Empty;
        public long FileSize { get; set; }
        public bool IsTempFile { get; set; }
        /// <summary>
        /// Defaults to None. When set, it is a delegate that opens the stream only when called.
        /// </summary>
        public IMaybe<Func<Task<Stream>>> FileDirectStream { get; set; } = Actually.No<Func<Task<Stream>>>();
    }
}
