  /*
   * SQLite row holding a finished workflow task's result as serialized JSON, keyed by the task
   * guid string and tagged with execution, user name and environment.
   */
  using System;
  using Cirrious.MvvmCross.Community.Plugins.Sqlite;

  namespace ElbeRix.Flow.Client.Core.Services
  {    
    public class JsonCompletedWorkflowTask
    {
      [PrimaryKey]
      public string Guid { get; set; }

      public string ExecutionGuid { get; set; }

      public string Trinket { get; set; }

      public string Exception { get; set; }

      public string UserName { get; set; }

      public string Environment { get; set; }
    }
  }
