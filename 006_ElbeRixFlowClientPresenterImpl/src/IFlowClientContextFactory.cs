/*
 * Creates a client context, optionally with a given fast serializer.
 */
using ElbeRix.Framework.Json;

namespace ElbeRix.Flow.Client.Presenter.Impl
{
    public interface IFlowClientContextFactory
    {
        FlowClientContext CreateContext(IFastSerializer fastSerializer = null);
    }
}
