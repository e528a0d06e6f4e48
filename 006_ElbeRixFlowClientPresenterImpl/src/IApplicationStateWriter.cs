/*
 * Sets the app state to nothing, to a server contact, or to a runtime session.
 */
using System.Threading.Tasks;
using ElbeRix.Flow.Client.Runtime;

namespace ElbeRix.Flow.Client.Presenter.Impl
{
    public interface IApplicationStateWriter
    {
        ValueTask PutNothing();
        ValueTask PutServerContact(FlowServerContact contact);
        ValueTask PutSession(RuntimeSession runtimeSession);
        
    }
}
