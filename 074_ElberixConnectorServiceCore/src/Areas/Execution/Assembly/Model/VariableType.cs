/*
 * Names the variable kinds, with None as the zero default.
 */
namespace Elberix.Connector.Service.Core.Areas.Execution.Assembly.Model;

public enum VariableType
{
	None = 0,
	Simple = 1,
	Record = 2,
	Table = 3
}
