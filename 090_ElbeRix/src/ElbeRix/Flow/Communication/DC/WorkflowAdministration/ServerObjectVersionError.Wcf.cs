/*
 * Error level of a server object version: none (0), warnings (1) or errors (2).
 */
namespace Elberix.Flow.Communication.DC.WorkflowAdministration
{
	public enum ServerObjectVersionError
	{
		NoErrors	=	0,
		Warnings	=	1,
		Errors		=	2
	}
}
