using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;

namespace Elberix.Connector.Database.Shared
{
    using Elberix.Connector.Shared.DesignTime;
    using Elberix.Connector.Shared.DesignTime.Model;

    public enum DatabaseType
    {
        OracleDatabase,
        OracleDatabaseManaged,
        MicrosoftSqlServer,
        IBMDB2iSeries,
        IBMDB2,
        MySql,
        WELTADOR,
        WELTADOR10
    }
}
