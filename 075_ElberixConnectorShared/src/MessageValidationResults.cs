/*
 * Collects validation error texts; a result is valid exactly when its list is empty.
 */
using System.Collections.Generic;
using System.Linq;

namespace Elberix.Connector.Shared
{
	public class MessageValidationResults
	{
		public MessageValidationResults()
		{
			ErrorMessages = new List<string>();
		}
		public List<string> ErrorMessages { get; set; }

		public bool IsValid => !ErrorMessages.Any();
	}
}
