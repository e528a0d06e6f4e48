using NServiceKit.ServiceHost;
using System.Collections.Generic;

namespace ElbeRix.Portal.Web.Models.Lov
{
    /// <summary>
    /// Model holding all information needed to execute query used in LOVs.
    /// </summary>
    [Route("/plugins/lovQuery", "POST")]
    public class LovQueryViewModel
    {
        /// <summary>
        /// The LOV code.
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// Filter holding field name along with sql query language before the field name.
        /// More information about clauses in sql or sql-like data handling languages:
        /// https://www.postgresql.org/docs/9.1/static/functions-comparison.html
        /// </summary>
        public Dictionary<string, string> RowFilter { get; set; }
    }
}
