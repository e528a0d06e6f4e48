/*
 * Extension helpers on ITreasurer: one reads a whole treasure into a string, and the others reach
 * disk-path features when the treasurer is an IDiskTreasurer that can report paths.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Client.Glossary;
using ElbeRix.Framework.Storage;

namespace ElbeRix.Flow.Engine.Runtime.Data
{
    public static class ITreasurerExtensions
    {
        public static async ValueTask<string> OpenTreasureAsString(this ITreasurer treasurer, TreasureId id)
        {
            var stream = await treasurer.OpenTreasure(id);
            // Disposing the StreamReader also disposes the treasure stream.
            using var reader = new StreamReader(stream);

            return await reader.ReadToEndAsync();
        }

        public static bool IsDiskTreasurer(this ITreasurer treasurer)
        {
            return treasurer is IDiskTreasurer;
        }

        public static IDiskTreasurer AsDiskTreasurer(this ITreasurer treasurer)
        {
            // This is a plain cast, so it throws InvalidCastException unless IsDiskTreasurer is
            // true.
            return (IDiskTreasurer)treasurer;
        }

        public static bool CanGetDiskPaths(this ITreasurer treasurer)
        {
            return treasurer.IsDiskTreasurer() && treasurer.AsDiskTreasurer().CanGetPaths();
        }

        public static ValueTask<IDiskPath> GetDiskPath(this ITreasurer treasurer, Treasure treasure, bool createDirectory)
        {
            // Throws when the treasurer is not an IDiskTreasurer or when its CanGetPaths returns
            // false.
            if (!treasurer.CanGetDiskPaths())
            {
                throw new ArgumentException("The given treasurer doesn't support disk path access.");
            }

            return treasurer.AsDiskTreasurer().GetPath(treasure, createDirectory);
        }

    }
}
