/*
 * Unwraps a flow server response envelope: it returns Result on success and otherwise throws
 * PortalCallException with the failure's detail text, or a generic message when no failure is
 * attached.
 */
using ElbeRix.Flow.Client.Web.ErrorHandling.Exceptions;
using ElbeRix.Flow.Communication;

namespace ElbeRix.Portal.Services.ApiCall
{
	public class ResponseValidator : IResponseValidator
	{
		public T Check<T>(FlowServerResponse<T> response)
		{
			if (response.IsFailure)
			{
				throw new PortalCallException(response.Failure?.DetailText ?? "Something went wrong, but no specified error defined.");
			}

			return response.Result;
		}
	}
}
