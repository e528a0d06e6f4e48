/*
 * Serializable exception whose message names one parameter missing from the input.
 */
using System;

namespace Elberix.Connector.Database.Shared
{
    [Serializable]
	public class MissingParameterException : Exception
	{
		public MissingParameterException(string parameterName) : 
			base(string.Format("The parameter '{0}' is missing from the input", parameterName))        { }

	}
}
