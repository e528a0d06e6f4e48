using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace ElbeRix.Connector
{
    /// <summary>
    /// A connector whose commands run inside a transaction session that is committed or rolled
    /// back as a whole.
    /// </summary>
    public interface ITransactionConnector : IConnector
    {
        IDisposable BeginTransaction();

        ConnectorOutput ExecuteCommand(XElement commandConfigurationEl, ConnectorInput input, ICommandInventory commandInventory, IDisposable session);

        CommandMetadata GetCommandMetadata(XElement commandConfigurationEl, IDisposable session, IDictionary<string, string> messageHeaders);

        void CommitTransaction(IDisposable session);

        void RollbackTransaction(IDisposable session);
    }
}
