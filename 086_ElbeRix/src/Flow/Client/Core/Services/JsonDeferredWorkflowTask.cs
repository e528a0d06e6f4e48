  /*
   * SQLite row queuing a workflow task, serialized as JSON, for later posting; Index gives its
   * order, and user name and environment tie it to the session that stored it.
   */
  using System;
  using Cirrious.MvvmCross.Community.Plugins.Sqlite;

  namespace ElbeRix.Flow.Client.Core.Services
  {    
    public class JsonDeferredWorkflowTask
    {
      [PrimaryKey]
      public string Guid { get; set; }

      public string StepInstanceGuid { get; set; }

      public int Index { get; set; }

      public string WorkflowTask { get; set; }

      public string ExecutionGuid { get; set; }

      public string StepGuid { get; set; }

      public string UserName { get; set; }

      public string Environment { get; set; }
    }
  }
