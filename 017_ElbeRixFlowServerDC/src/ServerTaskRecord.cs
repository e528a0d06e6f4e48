/*
 * Immutable record tying a login to a workflow identity, an execution identity, an integer bucket
 * and a timestamp. All values are set once in the constructor and have no setters.
 */
using System;

namespace ElbeRix.Flow.Server.DC
{
  public class ServerTaskRecord
  {
    #region Constructors
    public ServerTaskRecord(string login, Guid workflowIdentity, Guid executionIdentity, int bucket, DateTime timestamp)
    {
      Login = login;
      WorkflowIdentity = workflowIdentity;
      Bucket = bucket;
      Timestamp = timestamp;
	  ExecutionIdentity = executionIdentity;
    }

    #endregion

    #region Public Properties
    public string Login { get; }
    public Guid WorkflowIdentity { get; }
	public Guid ExecutionIdentity { get; }

	public int Bucket { get; }
    public DateTime Timestamp { get; }
  } 
  #endregion
}
