/*
 * A public token for one registered lazy scroll container. It stores only the session and the id.
 * Every access to its state looks the id up in the session again, so it sees state that a later
 * registration under the same id replaced, and it throws if the id is unknown.
 */
using ElbeRix.Flow.Client.Presenter.Impl.NavApp.Evaluation.ResolvedTree;
using ElbeRix.Flow.Client.Presenter.NavApp;
using Client.Glossary;

namespace ElbeRix.Flow.Client.Presenter.Impl.NavApp
{
    public sealed class ScrollContainerHandle
    {
        internal ScrollContainerHandle(NavAppLayoutSession session, NavAppElementId id)
        {
            Session = session;
            Id = id;
        }

        public NavAppElementId Id { get; }

        internal NavAppLayoutSession Session { get; }

        internal ScrollContainerState State => Session.GetScrollContainer(Id);

        public ScrollableContainerElementInstance Instance 
        { 
            get => State.Instance;
            // The setter writes into the shared state, so any other handle with the same id sees
            // the new instance.
            internal set => State.Instance = value;
        }

        internal bool IsExhausted => State.IsExhausted(Session.Store);
    }
}
