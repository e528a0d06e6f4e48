/*
 * Contract that resolves a PIN asynchronously to either a FlowServerAddress or a FlowCloudError,
 * returned together as one IEither.
 */
using System.Threading.Tasks;
using ElbeRix.Flow.Client.Presenter.Values;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Cloud
{
    public interface IFlowCloudService
    {
        Task<IEither<FlowServerAddress, FlowCloudError>> GetAddressByPin(string pin);
    }
}
