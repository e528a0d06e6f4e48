namespace ElbeRix.Flow.Client.Presenter.Impl
{
    using ElbeRix.Framework.Util;
    using ElbeRix.Flow.Client;
    using ElbeRix.Flow.Client.Runtime;

    /// <summary>
    /// Extensions für <see cref="IApplicationStateReader"/>.
    /// </summary>
    public static class ApplicationStateReaderExtensions
    {
        /// <summary>
        /// Liest den <see cref="FlowServerContact"/> aus dem <see cref="IApplicationState"/>.
        /// </summary>
        /// <param name="stateReader">Der State-Leser.</param>
        /// <returns>Der <see cref="FlowServerContact"/>, falls dieser vorhanden ist.</returns>
        public static IMaybe<FlowServerContact> ReadFlowServerContact(this IApplicationStateReader stateReader)
        {
            // Only emergency mode and a running session hold a server contact. In a session it
            // comes from the flow session, so callers get the same optional type whichever state
            // supplies it. With no design loaded the result is empty.
            return stateReader.Match<IMaybe<FlowServerContact>>(
                noDesign: () => new None<FlowServerContact>(),
                emergency: contact => contact.ToSome(),
                runtime: session => session.FlowSession.FlowServerContact.ToSome());
        }

        /// <summary>
        /// Liest die <see cref="RuntimeSession"/> aus dem <see cref="IApplicationState"/>.
        /// </summary>
        /// <param name="stateReader">Der State-Leser.</param>
        /// <returns>Die <see cref="RuntimeSession"/>, falls diese vorhanden ist.</returns>
        public static IMaybe<RuntimeSession> ReadRuntimeSession(this IApplicationStateReader stateReader)
        {
            // Emergency mode has a server contact but no session, so it yields an empty result
            // just like the state without a design.
            return stateReader.Match<IMaybe<RuntimeSession>>(
                noDesign: () => new None<RuntimeSession>(),
                emergency: _ => new None<RuntimeSession>(),
                runtime: session => session.ToSome());
        }
    }
}
