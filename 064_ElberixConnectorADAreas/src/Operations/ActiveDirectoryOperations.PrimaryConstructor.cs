using Elberix.Connector.ApiConnector.Shared;
using Elberix.Connector.AD.Areas.Configuration.FormBuilding;
using Elberix.Connector.AD.Areas.Connector.Service;
using Elberix.Connector.AD.Areas.Metadata.Constants;
using Elberix.Connector.Generators.API.OData;
using Elberix.Connector.Service.Core.Areas.Configuration;
using Elberix.Connector.Service.Core.Areas.Configuration.Database;
using Elberix.Connector.Service.Core.Areas.Contexts.Service;
using Elberix.Connector.Service.Core.Areas.Execution.Model;
using Elberix.Connector.Service.Core.Areas.Metadata.Attributes;
using Elberix.Connector.Service.Core.Areas.Metadata.FormBuilding.HtmlElements;
using Elberix.Connector.Service.Core.Areas.Metadata.ValueSets;
using Elberix.Connector.Service.Core.Areas.Settings;
using Elberix.Connector.Service.Core.Shared.FormBuilding.Model;
using Elberix.Connector.Service.Core.Shared.HtmlElements.Settings.Buttons;
using Elberix.Connector.Service.Core.Shared.HtmlElements.Settings.Grid;
using Elberix.Connector.Service.Core.Shared.Model;
using Elberix.Connector.Service.Core.Shared.Model.Db;
using Elberix.Connector.Service.Core.Shared.Model.Entities;
using Elberix.Connector.Service.Core.Shared.Model.Events;
using Elberix.Connector.Service.Core.Shared.Services.FormBuilding;
using Elberix.Connector.Service.Core.Shared.Services.FormBuilding.Model;
using Elberix.Connector.Service.Core.Shared.Services.FormBuilding.ObjectBuilding;
using Elberix.Connector.AD.Shared.Model;
using System.ComponentModel;
using Input = Elberix.Connector.Service.Core.Areas.Metadata.Attributes.InputParameterAttribute;
using Output = Elberix.Connector.Service.Core.Areas.Metadata.Attributes.OutputParameterAttribute;
using System.DirectoryServices;
using System.DirectoryServices.AccountManagement;

namespace Elberix.Connector.AD.Areas.Operations;

[DisplayName("ActiveDirectoryMethods")]
[Container("5AFA768D-BF22-4A5F-933D-B36ABBA777E3", 0)]

public partial class ActiveDirectoryOperations (Elberix.Connector.Service.Core.Areas.Execution.Model.ExecutionContext<Elberix.Connector.AD.Areas.Configuration.Model.ADConnectorConfiguration> context)
{
}
