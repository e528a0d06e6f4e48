  /*
   * SQLite row caching a serialized trinket result by workflow task path, for one user name and
   * environment.
   */
  using System;
  using Cirrious.MvvmCross.Community.Plugins.Sqlite;

  namespace ElbeRix.Flow.Client.Core.Services
  {    
    public class JsonPrefetchedWorkflowTask
    {
      [PrimaryKey]
      public string Path { get; set; }

      public string WorkflowGuid { get; set; }

      public string Trinket { get; set; }

      public string UserName { get; set; }

      public string Environment { get; set; }
    }
  }
