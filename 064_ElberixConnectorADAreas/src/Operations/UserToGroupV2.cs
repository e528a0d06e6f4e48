using Elberix.Connector.Generators.API.OData;
using Elberix.Connector.Service.Core.Areas.Configuration;
using Elberix.Connector.Service.Core.Areas.Metadata.Attributes;
using Elberix.Connector.Generators.API.OData;
using System.ComponentModel;
using Input = Elberix.Connector.Service.Core.Areas.Metadata.Attributes.InputParameterAttribute;
using Output = Elberix.Connector.Service.Core.Areas.Metadata.Attributes.OutputParameterAttribute;
using Elberix.Connector.Service.Core.Areas.Execution.Model;
using Elberix.Connector.Service.Core.Areas.Metadata.Attributes;
using Elberix.Connector.ApiConnector.Shared;
using System.DirectoryServices.AccountManagement;
using System.DirectoryServices;
using System.Linq;

namespace Elberix.Connector.AD.Areas.Operations;

public partial class ActiveDirectoryOperations
{
    [DisplayName("User → Group")]
    [Container("DE9BC461-C596-4DBF-AEC0-CCD6716EE06F", 0)]
    [ODataContainer("UserToGroupMethods")]
    [Description("Methods concerning adding/removing user account to/from groups")]
    public partial class UserToGroupV2 (Elberix.Connector.Service.Core.Areas.Execution.Model.ExecutionContext<Elberix.Connector.AD.Areas.Configuration.Model.ADConnectorConfiguration> context) : ActiveDirectoryOperations(context)
    {

    }
}
