/*
 * Declares what a connector task editor must provide: it is bound to a command element, a variable
 * space and a service factory, then exposes its control and resulting command contents, and raises
 * events when acceptability, root output type or help context change.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml.Linq;
using ElbeRix.Flow.ApiConnector;
using ElbeRix.Flow.Engine.Model.Variables;

namespace ElbeRix.Flow.Connector.UI
{
	public interface IFlowConnectorTaskEditor
	{
		void Bind(XElement commandElementOrNull, IVariableSpace variableSpace, IApiConnectorServiceFactory factoryOrNull);
		IEnumerable<XElement> CommandElementContents { get; }

		bool IsReversible { get; }
		bool IsTrigger { get; }
		bool IsEditable { get; set; }
		Control Control { get; }

		bool IsAcceptable { get; }
		event EventHandler<EventArgs> AcceptableChanged;

		FlowConnectorOutputType RootOutputType { get; }
		event EventHandler<EventArgs> RootOutputTypeChanged;

		event EventHandler<string> HelpContextChanged;
	}
}
