/*
 * Binary stream trinket whose bytes live in the file at FilePath and are read fresh on every call.
 */
using System;
using System.IO;

namespace ElbeRix.Connector.Data
{
    [Serializable]
    public class StoredBinaryStreamTrinket : BinaryStreamTrinket
    {
        public StoredBinaryStreamTrinket(){}

        public StoredBinaryStreamTrinket(string filePath)
        {
            FilePath = filePath;
        }

        public string FilePath { get; set; }

        public override object ToNativeType()
        {
            return File.ReadAllBytes(FilePath);
        }

        /// <summary>
        /// The caller owns and must dispose the stream; a missing file throws.
        /// </summary>
        public override Stream GetStream()
        {
            return File.Open(FilePath, FileMode.Open, FileAccess.Read);
        }
    }
}
