/*
 * Moves XML messages between a local SQL Server database and remote HTTP services, and runs a
 * workflow for each received message. SendReceive first posts all unsent Outbox rows in one batch
 * and marks them sent on success. It then polls the response service repeatedly. Each poll stores
 * new messages in the inbox with status 'W', confirms receipt of unconfirmed inbox rows, and runs
 * the workflows of waiting rows, setting each to 'K' or 'E'. The state lives in the database
 * tables and the configuration fields, and the outcome of each step is reported to subscribers
 * through the events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using System.Data.SqlClient;
using System.Net.Http;
using System.Threading.Tasks;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Xml.XPath;

namespace ElbeRix.Flow.DistributedSystem.Core
{
    /// <summary>
    /// Holds only configuration; each Send, Receive and HasErrors call opens its own SqlConnection
    /// and HttpClient, so none outlives a single call.
    /// </summary>
    public class Slave
    {
        private string connectionString;
        private string receiverServiceAddress;
        private string responseServiceAddress;
        private string confirmationServiceAddress;
        private string domain;
        private string flowServerAddress;
        private string flowServerUser;
        private string flowServerEnvironment;
        private string flowServerLanguageCode;
        /// <summary>
        /// Applied as HttpClient.Timeout on each of the three HTTP calls, not to the SQL commands.
        /// </summary>
        private int timeoutSeconds;

        /// <summary>
        /// Buffers inbox rows so the reader is closed before workflow runs issue update commands on
        /// the same connection, since an open reader blocks other commands there unless multiple
        /// active result sets are enabled.
        /// </summary>
        private class InboxMessage
        {
            public string MessageId { get; set; }
            public string Data { get; set; }
        }

        /// <summary>
        /// Stores the values as given with no checks, so a null or malformed address surfaces only
        /// when an HTTP call is made.
        /// </summary>
        public Slave(string receiverServiceAddress, string responseServiceAddress, string confirmationServiceAddress, string localDatabaseConnectionString, string domain, string flowServerAddress, string flowServerUser, string flowServerEnvironment, string flowServerLanguageCode, int timeoutSeconds)
        {
            connectionString = localDatabaseConnectionString;
            this.receiverServiceAddress = receiverServiceAddress;
            this.responseServiceAddress = responseServiceAddress;
            this.confirmationServiceAddress = confirmationServiceAddress;
            this.flowServerAddress = flowServerAddress;
            this.flowServerUser = flowServerUser;
            this.flowServerEnvironment = flowServerEnvironment;
            this.flowServerLanguageCode = flowServerLanguageCode;
            this.domain = domain;
            this.timeoutSeconds = timeoutSeconds;
        }

        /// <summary>
        /// Send runs to completion before any polling, so outgoing messages are posted before inbox
        /// processing begins.
        /// </summary>
        public async Task SendReceive()
        {
            await Send();

            // Receive returns false when a successful response carries no messages or when the
            // request fails, so the loop keeps polling until the service answers with an empty
            // list or reports an error.
            while (await Receive()) { }
        }

        /// <summary>
        /// Counts inbox rows that RunInboxWorkflows marked 'E'; a count of 1 or more yields true,
        /// and no failed rows yields false.
        /// </summary>
        public async Task<bool> HasErrors()
        {
            using (var connection = new SqlConnection(connectionString))
            using (var command = connection.CreateCommand())
            {
                connection.Open();
                command.CommandText = "SELECT count(*) FROM inbox WHERE status = 'E'";
                var errorsCount = Convert.ToInt32(await command.ExecuteScalarAsync());
                return errorsCount > 0;
            }
        }

        private async Task Send()
        {
            // Every unsent message becomes a sendMessage child of one messages root, so the whole
            // backlog goes out in a single POST; two rows give a root with two sendMessage
            // elements, each with its id attribute and parsed payload.
            var document = new XDocument(new XElement("messages"));
            var messageIds = new List<string>();

            bool sendFailed = false;
            string errorMessage = "";
            using (var connection = new SqlConnection(connectionString))
            {
                var noMessagesToSendCount = 0;

                connection.Open();
                using (var command = connection.CreateCommand())
                {
                    // Ordering by ID keeps the batch in insertion order; a row stays at Sent = 0
                    // and is picked again on later calls until a POST succeeds.
                    command.CommandText = "SELECT MessageID, Data FROM Outbox WHERE Sent = 0 order by ID asc";
                    using (var results = await command.ExecuteReaderAsync())
                    {
                        while (await results.ReadAsync())
                        {
                            var messageID = results.GetString(0);
                            var outboxMessage = results.GetString(1);

                            messageIds.Add(messageID);
                            ++noMessagesToSendCount;

                            // Each stored Data value must be well-formed XML; a parse failure
                            // throws out of Send before anything is posted.
                            var messageDocument = XDocument.Parse(outboxMessage);

                            document.Root.Add(new XElement("sendMessage", new XAttribute("id", messageID), messageDocument.Root));
                        }
                    }
                }

                // With an empty outbox no request is made and no event fires.
                if (noMessagesToSendCount == 0)
                    return;

                using (var client = new HttpClient())
                {
                    client.Timeout = TimeSpan.FromSeconds(timeoutSeconds);
                    var content = new StringContent(document.ToString());
                    // Only a non-success status sets sendFailed; a timeout or network failure
                    // throws from PostAsync instead and leaves every row unsent.
                    var response = await client.PostAsync(receiverServiceAddress, content);
                    if (!response.IsSuccessStatusCode)
                    {
                        sendFailed = true;
                        errorMessage = await response.Content.ReadAsStringAsync();
                    }
                }

                if (sendFailed)
                {
                    // Subscribers are invoked only when attached, so with no handler this line
                    // does nothing. The same applies to every other event raised in this class.
                    SendFailed?.Invoke(this, new SendFailedEventArgs { MessageIDs = messageIds, Error = errorMessage });
                }
                else
                {
                    // Rows are marked sent one by one only after the whole batch was accepted, so
                    // a rejected POST leaves all of them eligible for the next Send.
                    foreach (var messageId in messageIds)
                    {
                        using (var command = connection.CreateCommand())
                        {
                            command.CommandText = "UPDATE Outbox SET sent = 1 WHERE messageID = @messageId";
                            command.Parameters.Add(new SqlParameter("messageId", messageId));
                            command.ExecuteNonQuery();
                        }
                    }
                    SendSucceeded?.Invoke(this, new SendSucceededEventArgs { MessageIDs = messageIds });
                }
            }
        }         

        /// <summary>
        /// Events are raised synchronously on the calling thread, so an exception thrown by a
        /// handler propagates into the method that raised it.
        /// </summary>
        public event EventHandler<SendFailedEventArgs> SendFailed;
        public class SendFailedEventArgs : EventArgs
        {
            public IEnumerable<string> MessageIDs { get; set; }
            public string Error { get; set; }
        }

        public event EventHandler<SendSucceededEventArgs> SendSucceeded;
        public class SendSucceededEventArgs : EventArgs
        {
            public IEnumerable<string> MessageIDs { get; set; }
        }

        public event EventHandler<ReceiveSucceededEventArgs> ReceiveSucceeded;
        public class ReceiveSucceededEventArgs : EventArgs
        {
            public string MessageID { get; set; }
        }

        public event EventHandler<ReceiveFailedEventArgs> ReceiveFailed;
        public class ReceiveFailedEventArgs : EventArgs
        {
            public string Error { get; set; }
        }

        public event EventHandler<WorkflowFailedEventArgs> WorkflowFailed;
        public class WorkflowFailedEventArgs : EventArgs
        {
            public string MessageID { get; set; }
            public string Error { get; set; }
        }

        public event EventHandler<WorkflowSucceededEventArgs> WorkflowSucceeded;
        public class WorkflowSucceededEventArgs : EventArgs
        {
            public string MessageID { get; set; }
        }

        private async Task<bool> Receive()
        {
            using (var client = new HttpClient())
            using (var connection = new SqlConnection(connectionString))
            {
                connection.Open();
                client.Timeout = TimeSpan.FromSeconds(timeoutSeconds);
                var response = await client.GetAsync(responseServiceAddress + "?domain=" + domain);
                if (response.IsSuccessStatusCode)
                {
                    {
                        var responseStream = await response.Content.ReadAsStreamAsync();
                        // The whole response is loaded as XML; each child of its root is one
                        // message carrying an id attribute and its payload as the first child
                        // element.
                        var document = XDocument.Load(responseStream);

                        var messages = document.Root.Elements().ToList();

                        // Returning here skips the confirmation and workflow steps, so a poll that
                        // finds no messages neither confirms receipt nor runs waiting workflows.
                        if (messages.Count() == 0)
                            return false; 
                       
                        foreach (var message in messages)
                        {
                            // A message without an id attribute or without a child element throws
                            // here, ending this Receive call.
                            var messageID = message.Attribute("id").Value;
                            var payload = message.Elements().First();

                            var affectedRows = 0;
                            using (var command = connection.CreateCommand())
                            {
                                // The existence check makes redelivery harmless: a message already
                                // in the inbox inserts no row, ExecuteNonQuery reports no positive
                                // count, and ReceiveSucceeded is not raised again. New rows start
                                // at 'W' so RunInboxWorkflows picks them up.
                                command.CommandText = @"begin if not exists(select * from inbox where messageId = @messageId)
                                                               insert into inbox (messageID, data, creation_time, status, errormessage)
                                                               values (@messageId, @data, getdate(), 'W', '');
                                                    end";
                                command.Parameters.Add(new SqlParameter("@messageId", messageID));
                                command.Parameters.Add(new SqlParameter("@data", payload.ToString()));
                                affectedRows = command.ExecuteNonQuery();
                            }

                            if (affectedRows > 0)
                                ReceiveSucceeded?.Invoke(this, new ReceiveSucceededEventArgs { MessageID = messageID });
                        }
                    }
                }
                else
                {
                    // Only the status code name is reported, such as "InternalServerError" for
                    // 500; the response body is not read.
                    ReceiveFailed?.Invoke(this, new ReceiveFailedEventArgs { Error = response.StatusCode.ToString() });
                }

                // These run after both successful and failed polls, so confirmation and workflow
                // processing still progress when the response service returns an error.
                await TrySendMessagesReceivedConfirmation(connection);
                await RunInboxWorkflows(connection);
                return response.IsSuccessStatusCode;
            }
        }

        /// <summary>
        /// Loads all waiting rows first, then runs each workflow in id order with one shared
        /// WorkflowRunner; a row ends as 'K' or 'E', and neither status is selected here again.
        /// </summary>
        private async Task RunInboxWorkflows(SqlConnection connection)
        {
            var messages = new List<InboxMessage>();
            using (var command = connection.CreateCommand())
            {
                command.CommandText = "select messageID, data from inbox where status = 'W' order by id asc";
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // GetValue(0).ToString() accepts a non-string messageID column, while Data
                        // must read as a string.
                        messages.Add(new InboxMessage { MessageId = reader.GetValue(0).ToString(), Data = reader.GetString(1) });
                    }
                }
            }

            var workflowRunner = new WorkflowRunner(flowServerAddress, flowServerUser, flowServerLanguageCode, flowServerEnvironment);

            foreach (var message in messages)
            {
                var messageId = message.MessageId;
                bool prepared = false;
                try
                {                    
                    // For a payload with root attribute workflow="W" and one child with name="a"
                    // and text 1, this yields workflow W with parameters {a: "1"}. Duplicate names
                    // make ToDictionary throw, which counts as a preparation failure.
                    var xElement = XDocument.Parse(message.Data).Root;
                    string workflowName = xElement.Attribute("workflow").Value;
                    var parameters = xElement.Elements().ToDictionary(e => e.Attribute("name").Value, e => e.Value);
                    // From here on, only WorkflowExecutionException counts as a workflow failure.
                    prepared = true;
                    await workflowRunner.Run(workflowName, parameters);
                    using (var command = connection.CreateCommand())
                    {
                        command.CommandText = "update inbox set status = 'K' where messageID = @messageId";
                        command.Parameters.Add(new SqlParameter("@messageId", messageId));
                        command.ExecuteNonQuery();
                    }
                    WorkflowSucceeded?.Invoke(this, new WorkflowSucceededEventArgs { MessageID = messageId });
                }
                catch (Exception exc) when (exc is WorkflowExecutionException || !prepared)
                {
                    using (var command = connection.CreateCommand())
                    {
                        command.CommandText = "update inbox set status = 'E' where messageID = @messageId";
                        command.Parameters.Add(new SqlParameter("@messageId", messageId));
                        command.ExecuteNonQuery();
                    }
                    WorkflowFailed?.Invoke(this, new WorkflowFailedEventArgs { MessageID = messageId, Error = exc.Message });
                }
            }
        }

        /// <summary>
        /// Confirms in one POST every inbox row whose receive_confirmed is null, then marks them
        /// all confirmed; any exception is swallowed so confirmation never stops the workflow step
        /// that follows.
        /// </summary>
        private async Task TrySendMessagesReceivedConfirmation(SqlConnection connection)
        {
            var messages = new List<string>();
            try
            {
                using (var command = connection.CreateCommand())
                {
                    // Rows stay unconfirmed until a POST succeeds, so each call resends the whole
                    // unconfirmed set; after two failed calls that each saw 3 new rows, the third
                    // call posts all 6.
                    command.CommandText = "select messageID from inbox where receive_confirmed is null";
                    messages = new List<string>();
                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            messages.Add(reader.GetString(0));
                        }
                    }

                    if (!messages.Any())
                        return;

                    // Produces a confirmedMessages root with one messageID element per selected
                    // row.
                    var document = new XDocument(new[] { new XElement("confirmedMessages", messages.Select(m => new XElement("messageID", m))) });
                    var content = new StringContent(document.ToString());
                    using (var client = new HttpClient())
                    {
                        client.Timeout = TimeSpan.FromSeconds(timeoutSeconds);
                        var response = await client.PostAsync(confirmationServiceAddress, content);
                        if (response.IsSuccessStatusCode)
                        {
                            using (var updateCommand = connection.CreateCommand())
                            {
                                updateCommand.CommandText = "update inbox set receive_confirmed = 1 where receive_confirmed is null";
                                updateCommand.ExecuteNonQuery();
                            }
                        }
                    }
                }
            }
            catch
            {
                // never mind because we'll try again
            }
        }
    }
}
