namespace ElbeRix.Flow.Connector.Rest.ProjectTool
{
	using ElbeRix.Controls.PropertyGrid;
	using System.Windows.Forms;
	using NodeModel;
	using ElbeRix.Flow.Connector.Rest.Configuration;
	using ElbeRix.Flow.Connector.Rest.ProjectTool.TreeNodes;
	using System.Net.Http;
	using System.Net.Http.Headers;
	using Newtonsoft.Json;
	using Newtonsoft.Json.Linq;
	using NJsonSchema;
	using ElbeRix.Controls;
	using ElbeRix.Controls.AmazingGrids.CustomCellEditors;
	using ElbeRix.Controls.FileDialogControl;
	using ElbeRix.Controls.MetroStyle.Controls;
	using ElbeRix.Flow.ApiConnector;
	using ElbeRix.Flow.Connector.Rest.ProjectTool.TreeNodes.TreeChange;
	using NSwag;
	using Aga.Controls.Tree;
	using ElbeRix.Flow.Connector.Rest.Documentation;

	partial class DefineOperations
	{
	}
}
