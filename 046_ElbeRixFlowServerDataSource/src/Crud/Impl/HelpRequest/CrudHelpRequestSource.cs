/*
 * Stores help requests as DBHelpRequest rows and converts them to and from ServerHelpRequest
 * objects. Reads go through From and writes through On, and both hand the injected store a typed
 * HelpRequestRecord table. A new request gets a random six-character key, checked against existing
 * Ids, before it is inserted. Closing or cancelling never removes a row but only changes Status,
 * and the bulk close for a login leaves requests already in one of four final statuses alone.
 */
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Server.DataSource.Sources;
using ElbeRix.Flow.Server.DataSource.Util;
using ElbeRix.Flow.Server.DC;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Flow.Server.DataSource.Crud.Impl.HelpRequest
{
    #region CrudHelpRequestSource
    public class CrudHelpRequestSource : IHelpRequestSource, ITableDeclarant
    {
        public CrudHelpRequestSource(ICrudStore store)
        {
            Store = store;
        }

        #region ITableDeclarant
        public ICrudStore Store { get; }
        public IEnumerable<TableDeclaration> DeclareTables()
        {
            yield return TableDeclarantExtensions.Declare<HelpRequestRecord>(this);
        }
        public ICrudStore Archive { get; }
        /// <summary>
        /// No archive tables are declared; the result is an empty list, not null.
        /// </summary>
        public IEnumerable<TableDeclaration> DeclareArchives()
        {
            return new List<TableDeclaration>();
        }
        #endregion

        #region IHelpRequestSource
        /// <summary>
        /// Sets the Status of the row with this Id to CanceledByUser when byUser is true, otherwise
        /// to Closed, instead of removing it. The method returns true whatever the update matched,
        /// so a missing Id goes unreported.
        /// </summary>
        public bool? DeleteHelpRequest(ServerHelpRequest helpRequest, bool byUser)
        {
            var status = byUser ? SharedHelpRequestStatus.CanceledByUser : SharedHelpRequestStatus.Closed;
            On(helps =>
            {
                helps.When(h => h.Id).IsEqualTo(helpRequest.Id)
                    .Set(h => h.Status).To(status)
                    .Execute();
            });
            return true;
        }

        /// <summary>
        /// Uses the same pattern with HelpRequestClosed, so a session close is recorded apart from
        /// a user cancel or a normal close.
        /// </summary>
        public bool? DeleteHelpRequestOnSessionClose(ServerHelpRequest helpRequest)
        { 
            On(help=>
            {
                help.When(h=>h.Id)
                    .IsEqualTo(helpRequest.Id)
                    .Set(h=>h.Status).To(SharedHelpRequestStatus.HelpRequestClosed)
                    .Execute();
            });
            return true;
        }

        public void DeleteHelpRequestsForSitting(string login)
        {
            On(hr =>
            {
                // The login is upper-cased first, so only rows with an upper-case Login match, and
                // a null login throws here. Rows already in one of the four listed statuses keep
                // them; the rest become HelpRequestClosed.
                hr.When(h => h.Login).IsEqualTo(login.ToUpper())
                .And(h => h.Status).IsNotEqualTo(SharedHelpRequestStatus.Closed)
                .And(h => h.Status).IsNotEqualTo(SharedHelpRequestStatus.CanceledByUser)
                .And(h => h.Status).IsNotEqualTo(SharedHelpRequestStatus.PersonAlreadyChangedHelpRequest)
                .And(h => h.Status).IsNotEqualTo(SharedHelpRequestStatus.HelpRequestClosed)
                .Set(h => h.Status).To(SharedHelpRequestStatus.HelpRequestClosed)
                .Execute();
            });
        }

        /// <summary>
        /// The result is keyed by HandoverId, not by the record Id.
        /// </summary>
        public Dictionary<Guid, SharedHelpRequestUpdatedProperties> GetExecutionHelpRequestUpdatedProperties(IEnumerable<Guid> ids)
        {
            Dictionary<Guid, SharedHelpRequestUpdatedProperties> ret = new Dictionary<Guid, SharedHelpRequestUpdatedProperties>();
            List<HelpRequestRecord> helprequestrecords = new List<HelpRequestRecord>();
            foreach (var id in ids)
            {
                // Each id makes one read that takes the first row whose HandoverId matches, and
                // ids with no row are skipped.
                HelpRequestRecord helprecord = From(help =>
                {
                    return help.QueryAll().FirstOrDefault(x => x.HandoverId == id);
                });
                if (helprecord != null)
                {
                    helprequestrecords.Add(helprecord);
                }
            }
            foreach (var help in helprequestrecords)
            {
                // Duplicate ids find the same record again and only the first is kept. For the ids
                // A, A and B, with no row for B, the result holds one entry, for A.
                if (!ret.ContainsKey(help.HandoverId))
                {
                    var hrup = new SharedHelpRequestUpdatedProperties()
                    {
                        ResponseComment = help.ResponseComment,
                        Status = help.Status
                    };
                    ret.Add(help.HandoverId, hrup);
                }
            }
            return ret;
        }

        public ServerHelpRequest GetHelpRequest(Guid handoverId)
        {
            return From(helps =>
            {
                // Yields null when no row has this HandoverId.
                return helps.When(h => h.HandoverId).IsEqualTo(handoverId)
                .QuerySingle()
                .Select(help => help.ToDomain())
                .Otherwise(() => null);
            });
        }

        public List<ServerHelpRequest> GetHelpRequests()
        {
            return From(helps => helps.ConvertAll(h => h.ToDomain()));
        }

        public String RequestHelp(ServerHelpRequest request)
        {
            // Any Id or TimeStamp on the request is overwritten with a generated key and the
            // server's local time, and the key is returned to the caller.
            var ins = HelpRequestRecord.FromDomain(request);
            ins.Id = GenerateHelpKey();
            ins.TimeStamp = DateTime.Now;
            On(helps =>
            {
                helps.Insert(ins);
            });
            return ins.Id;
        }

        public bool? SaveHelpRequest(ServerHelpRequest helpRequest)
        {
            On(help =>
            {
                // Unlike RequestHelp, this keeps the caller's Id and TimeStamp. A row with the
                // same primary key is replaced; otherwise a new row is inserted.
                help.InsertOrReplace(HelpRequestRecord.FromDomain(helpRequest));
            });
            return true;
        }
        #endregion

        #region Private
        private string GenerateHelpKey()
        {
            return From(helpRequests =>
            {
                // Six picks from these 36 characters give 36^6 = 2,176,782,336 keys, and the loop
                // draws again until no row has the key as its Id.
                var chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";
                var rand = new Random();
                string key = "";
                do
                {
                    key = new string(Enumerable.Repeat(chars, 6).Select(s => s[rand.Next(s.Length)]).ToArray());
                } while (helpRequests.When(hr => hr.Id).IsEqualTo(key).Count() > 0);
                return key;
            });

        }

        /// <summary>
        /// Runs a read against the help request table through the store and returns its value.
        /// </summary>
        private T From<T>(Func<CrudTable<HelpRequestRecord>, T> func)
        {
            return Store.From(func);
        }
        private void On(Action<CrudTable<HelpRequestRecord>> action)
        {
            Store.On(action);
        }
        #endregion
    }

    [Table("DBHelpRequest")]
    public class HelpRequestRecord
    {
        [PrimaryKey]
        public string Id { get; set; }
        /// <summary>
        /// Login and HandoverId are the columns that the bulk close and the handover lookups filter
        /// on.
        /// </summary>
        [Indexed]
        public string Login { get; set; }
        public Guid ExecutionId { get; set; }
        [Indexed]
        public Guid HandoverId { get; set; }
        public Guid Workflow { get; set; }
        public Guid WorkflowVersion { get; set; }
        public Guid ProcessIdentity { get; set; }
        public DateTime TimeStamp { get; set; }
        public string RequestComment { get; set; }
        public string ResponseComment { get; set; }
        public string DeliverableExecution { get; set; }
        public SharedHelpRequestStatus Status { get; set; }
        public string LanguageCode { get; set; }
        public string ErrorMessage { get; set; }
        public string InstanceName { get; set; }
        public string TransactionName { get; set; } 

        public ServerHelpRequest ToDomain()
        {
            return new ServerHelpRequest(Id, Login, HandoverId, ExecutionId, Workflow, WorkflowVersion, ProcessIdentity, TimeStamp, RequestComment, ResponseComment, DeliverableExecution, Status, LanguageCode, ErrorMessage, InstanceName, TransactionName);
        }

        public static HelpRequestRecord FromDomain(ServerHelpRequest request)
        { 
            return new HelpRequestRecord()
            {
                Id = request.Id,
                Login = request.Login,
                HandoverId = request.HandoverId,
                ExecutionId = request.ExecutionId,
                Workflow = request.Workflow,
                WorkflowVersion = request.WorkflowVersion,
                ProcessIdentity = request.ProcessIdentity,
                TimeStamp = request.TimeStamp,
                RequestComment = request.RequestComment,
                ResponseComment = request.ResponseComment,
                DeliverableExecution = request.DeliverableExecution,
                Status = request.Status,
                LanguageCode = request.LanguageCode,
                ErrorMessage = request.ErrorMessage,
                InstanceName = request.InstanceName,
                TransactionName = request.TransactionName
		    };
        }
    }
    #endregion
}
