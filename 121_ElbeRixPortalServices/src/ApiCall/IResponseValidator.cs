/*
 * Contract that turns a flow server response of T into its T value.
 */
using ElbeRix.Flow.Communication;

namespace ElbeRix.Portal.Services.ApiCall
{
    public interface IResponseValidator
    {
        T Check<T>(FlowServerResponse<T> response);
    }
}
