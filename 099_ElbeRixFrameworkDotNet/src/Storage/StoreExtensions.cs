/*
 * Adds text helpers to IFileStore that read a whole file into a string or write a string as a
 * file's content, built on the store's stream methods.
 */
using System;
using System.IO;
using System.Threading.Tasks;

namespace ElbeRix.Framework.DotNet.Storage
{
    public static class StoreExtensions
    {
        /// <summary>
        /// Disposing the reader also disposes the stream returned by ReadFile, releasing any file
        /// handle it holds.
        /// </summary>
        public static async ValueTask<string> ReadAsString(this IFileStore fileStore, string fileName, string subPath = "")
        {
            using (var stream = fileStore.ReadFile(fileName, subPath))
            {
                using (var reader = new StreamReader(stream))
                {
                    return await reader.ReadToEndAsync();
                }
            }
        }

        /// <summary>
        /// StreamWriter uses UTF-8 by default, and disposing it flushes the text into the store's
        /// stream before the store's WriteFile completes.
        /// </summary>
        public static ValueTask WriteAsString(this IFileStore fileStore, string fileName, string data, string subPath = "")
        {
            return fileStore.WriteFile(fileName,
                                        async stream =>
                                        {
                                            using (var writer = new StreamWriter(stream))
                                            {
                                                await writer.WriteAsync(data);
                                            }
                                        }, subPath);
        }
    }
}
