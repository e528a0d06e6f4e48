using System.ComponentModel;
using System.DirectoryServices;
using Elberix.Connector.Generators.API.OData;
using Elberix.Connector.Service.Core.Areas.Execution.Model;
using Elberix.Connector.Service.Core.Areas.Metadata.Attributes;
using Elberix.Connector.Shared.DesignTime.Model;
using static Elberix.Connector.ApiConnector.Shared.Metadata.Model.IteratorOptions;

namespace Elberix.Connector.AD.Areas.Operations
{
    public partial class ActiveDirectoryOperations
    {
        public partial class UsersV2
        {
            /// <summary>
            /// Looks the user up by common name rather than by account name. The DisplayName
            /// attribute sets the field label.
            /// </summary>
            public partial record struct CheckIfUserExistsByCommonNameInput(
                [property: DisplayName("Common name")] string CommonName);
        }
    }
}
