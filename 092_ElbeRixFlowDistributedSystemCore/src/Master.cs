/*
 * Drains a SQL inbox table of waiting workflow requests. Rows with status 'W' are read in ID
 * order, and each row's data is parsed as XML that names a workflow and its arguments, which
 * WorkflowRunner then runs. Each message ends with its rows set to 'K' and WorkflowSucceeded
 * raised, or set to 'E' and WorkflowFailed raised. All reading finishes and the reader is closed
 * before any update runs, so the same open connection serves the status updates.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Linq;

namespace ElbeRix.Flow.DistributedSystem.Core
{
    /// <summary>
    /// Holds the database and flow server settings given at construction, which Receive uses.
    /// Callers subscribe to the two events to learn each message's outcome.
    /// </summary>
    public class Master
    {
        private string connectionString;
        private string flowServerAddress;
        private string flowServerUser;
        private string flowServerEnvironment;
        private string flowServerLanguageCode;

        public Master(
            string localDatabaseConnectionString,
            string flowServerAddress,
            string flowServerUser,
            string flowServerEnvironment,
            string flowServerLanguageCode)
        {
            this.connectionString = localDatabaseConnectionString;
            this.flowServerAddress = flowServerAddress;
            this.flowServerUser = flowServerUser;
            this.flowServerEnvironment = flowServerEnvironment;
            this.flowServerLanguageCode = flowServerLanguageCode;
        }

        public event EventHandler<WorkflowFailedEventArgs> WorkflowFailed;

        public event EventHandler<WorkflowSucceededEventArgs> WorkflowSucceeded;

        /// <summary>
        /// Messages are handled one after another, and each workflow is awaited before the next
        /// starts. An exception the catch filter below does not accept leaves Receive, skips the
        /// remaining messages and leaves the current message at 'W'.
        /// </summary>
        public async Task Receive()
        {
            List<InboxMessage> receivedMessages = new List<InboxMessage>();
            using (SqlConnection conn = new SqlConnection(this.connectionString))
            {
                conn.Open();
                using (SqlCommand command = conn.CreateCommand())
                {
                    command.CommandText = "select messageID, data from inbox where status = 'W' order by ID asc";
                    using (SqlDataReader r = command.ExecuteReader())
                    {
                        while (r.Read())
                        {
                            string messageId = r.GetString(0);
                            // A row whose data is not well-formed XML is kept without an
                            // execution element and is marked 'E' below.
                            XElement execution;
                            try
                            {
                                execution = XDocument.Parse(r.GetString(1)).Root;
                            }
                            catch (XmlException)
                            {
                                execution = null;
                            }
                            // Only the first row for each messageID is kept. For example, rows 5
                            // and 9 sharing messageID 'A' give one run using row 5's data. The
                            // updates match by messageID, so row 9 gets the same final status.
                            if (!receivedMessages.Any(m => m.MessageID == messageId))
                            {
                                receivedMessages.Add(new InboxMessage()
                                {
                                    MessageID = messageId,
                                    ExecutionElement = execution
                                });
                            }
                        }
                    }
                }

                foreach (var m in receivedMessages)
                {
                    var messageId = m.MessageID;
                    var execution = m.ExecutionElement;

                    var runner = new WorkflowRunner(this.flowServerAddress, this.flowServerUser, this.flowServerLanguageCode, this.flowServerEnvironment);

                    // prepared marks that parsing is done. Failures before it, such as missing
                    // data, a missing workflow or name attribute, or two arguments with the same
                    // name, count as bad input. After it, only a WorkflowExecutionException counts
                    // as a failure.
                    bool prepared = false;
                    try
                    {
                        if (execution == null)
                        {
                            throw new XmlException("The inbox data is not well-formed XML.");
                        }
                        string workflowName = execution.Attribute("workflow").Value;
                        // Each child element becomes one argument keyed by its name attribute,
                        // with its text as the value; a child with name="x" and text 1 gives x
                        // mapped to "1".
                        var arguments = execution.Elements().ToDictionary(e => e.Attribute("name").Value, e => e.Value);
                        prepared = true;
                        await runner.Run(workflowName, arguments);

                        using (var commandUpdateExecuted = conn.CreateCommand())
                        {
                            commandUpdateExecuted.CommandText = "update inbox set status = 'K' where messageID = @messageId";
                            commandUpdateExecuted.Parameters.Add(new SqlParameter("@messageId", messageId));
                            commandUpdateExecuted.ExecuteNonQuery();
                        }

                        // The handler is copied to a local first, so an unsubscribe between the
                        // null check and the call cannot leave it null. Handlers run only after
                        // the status is saved.
                        var succeeded = this.WorkflowSucceeded;
                        if (succeeded != null)
                        {
                            succeeded(this, new WorkflowSucceededEventArgs() { MessageID = messageId });
                        }
                    }
                    catch (Exception exc) when (exc is WorkflowExecutionException || !prepared)
                    {
                        // Setting 'E' takes the message out of the 'W' query, so later Receive
                        // calls do not retry it. The exception's message is passed on as Error.
                        using (var commandUpdateExecuted = conn.CreateCommand())
                        {
                            commandUpdateExecuted.CommandText = "update inbox set status = 'E' where messageID = @messageId";
                            commandUpdateExecuted.Parameters.Add(new SqlParameter("@messageId", messageId));
                            commandUpdateExecuted.ExecuteNonQuery();
                        }

                        var failed = this.WorkflowFailed;
                        if (failed != null)
                        {
                            failed(this, new WorkflowFailedEventArgs() { MessageID = messageId, Error = exc.Message });
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Carries the failed message's ID and the message text of the caught exception.
        /// </summary>
        public class WorkflowFailedEventArgs : EventArgs
        {
            public string MessageID { get; set; }

            public string Error { get; set; }
        }

        public class WorkflowSucceededEventArgs : EventArgs
        {
            public string MessageID { get; set; }
        }

        /// <summary>
        /// Pairs a messageID with its parsed root element, which is null when the data was not
        /// well-formed XML.
        /// </summary>
        private class InboxMessage
        {
            public string MessageID { get;set;}

            public XElement ExecutionElement { get; set; }
        }
    }
}
