/*
 * Binary stream trinket whose bytes live in a file managed by the resolved IFileService. Create
 * copies a source stream into a new file, named by a random GUID within the execution's catalog,
 * and keeps only the two ids. GetStream opens that file again through the service each time it is
 * called.
 */
using System;
using System.IO;
using Cirrious.CrossCore;
using ElbeRix.Connector.Data;
using ElbeRix.Flow.Client.Core.Services.Interfaces;
using Newtonsoft.Json;

namespace ElbeRix.Flow.Client.Core.Helpers
{
  public class OfflineFileTrinket : BinaryStreamTrinket
  {
    public static OfflineFileTrinket Create(Stream source, string executionId)
    {
      var fileService = Mvx.Resolve<IFileService>();

      string fileId = Guid.NewGuid().ToString();

      fileService.CreateCatalog(executionId);

      using (var targetStream = fileService.CreateFile(fileId, executionId))
      {
        source.CopyTo(targetStream);
      }

      return new OfflineFileTrinket(executionId, fileId);
    }

    public OfflineFileTrinket()
    {
    }

    public OfflineFileTrinket(string executionId, string fileId)
    {
      ExecutionId = executionId;
      FileId = fileId;
    }

    public string ExecutionId
    {
      get;
      set;
    }

    public string FileId
    {
      get;
      set;
    }

    public override Stream GetStream()
    {
      return Mvx.Resolve<IFileService>().ReadFile(FileId, ExecutionId);
    }
  }
}
