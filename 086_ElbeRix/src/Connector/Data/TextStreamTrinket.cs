/*
 * Stores text as UTF-8 bytes in a buffered binary trinket along with a MIME type.
 */
using System;
using System.IO;
using System.Text;

namespace ElbeRix.Connector.Data
{
  [Serializable]
  public class TextStreamTrinket : BufferedBinaryStreamTrinket
  {
    #region Constructors

    public TextStreamTrinket()
    {
    }

    /// <summary>
    /// The text is encoded with UTF-8, so reading Data back with another encoding may not give back
    /// the same text.
    /// </summary>
    public TextStreamTrinket(string textContent, string mimeType) : this(Encoding.UTF8.GetBytes(textContent), mimeType)
    {
    }

    public TextStreamTrinket(byte[] data, string mimeType) : base(data)
    {
      MimeType = mimeType;
    }

    public override Stream GetStream()
    {
      // Each call returns a new read-only stream positioned at 0 over the same Data array.
      return new MemoryStream(Data, false);
    }

    #endregion
  }
}
