/*
 * Nested in the operation designer form, holds one Url value and takes part in IValidate checks,
 * which report problems as a list of message strings.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using ElbeRix.Flow.Connector.Rest.Configuration;

namespace ElbeRix.Flow.Connector.Rest.ProjectTool
{
    internal partial class OperationDesigner : Form
    {
        private class ImportFromUrl : IValidate<ImportFromUrl>
        {
            public string Url { get; set; }

            /// <summary>
            /// The context list is not read; a new empty list is returned, so no message is
            /// produced for any Url, including null or empty.
            /// </summary>
            public List<string> Validate(List<ImportFromUrl> context)
            {
                var result = new List<string>();


                return result;
            }
        }
    }
}
