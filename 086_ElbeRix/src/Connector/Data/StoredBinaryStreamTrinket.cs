/*
 * A binary stream trinket that refers to a stored file by path. The bytes are read from the local
 * path, but streams are fetched from the flow client service by file name alone.
 */
using System;
using System.IO;
using Cirrious.CrossCore;
using ElbeRix.Flow.Client.Core.Services;
using ElbeRix.Flow.Client.Core.Services.Interfaces;
using System.Threading.Tasks;

namespace ElbeRix.Connector.Data
{
  [Serializable]
  public class StoredBinaryStreamTrinket : BinaryStreamTrinket
  {
    #region Constructors

    public StoredBinaryStreamTrinket(string filePath)
    {
      FilePath = filePath;
    }

    public StoredBinaryStreamTrinket()
    {
    }

    #endregion

    #region Properties

    public string FilePath { get; set; }

    #endregion

    #region Overrides

    public override object ToNativeType()
    {
      // Reads the whole file into memory on each call.
      return File.ReadAllBytes(FilePath);
    }

    public async Task<Stream> GetStreamAsync()
    {
      // Keeps only the part after the last backslash; with no backslash, the index is -1 + 1 = 0
      // and the whole path is used, e.g. "C:\data\img.png" gives "img.png". The registered
      // IFlowClientService must be a FlowClientService for the cast to succeed.
      var filename = FilePath.Substring(FilePath.LastIndexOf('\\') + 1);
      return await ((FlowClientService)Mvx.Resolve<IFlowClientService>()).GetRemoteFileAsync(filename);
    }

    public override Stream GetStream()
    {
      // The service is resolved from the Mvx container on every call.
      var filename = FilePath.Substring(FilePath.LastIndexOf('\\') + 1);
      return Mvx.Resolve<IFlowClientService>().GetRemoteFile(filename);
    }
    #endregion
  }
}
