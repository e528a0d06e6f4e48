/*
 * Describes a web user's session, exposing its access level, branding, shared and flow sessions,
 * and sitting key. It also saves state to persistent storage and validates a sitting key
 * asynchronously. Its Work overloads run caller callbacks against a RuntimeSession or, given an
 * id, a Job, optionally returning a result.
 */
namespace ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels
{
    using ElbeRix.Flow.Client.Runtime;
    using ElbeRix.Flow.Client.Sessions;
    using ElbeRix.Flow.Communication.DC;
    using ElbeRix.Framework.Storage;
    using System;
    using System.Threading.Tasks;

    public interface IWebSession
    {
        SharedAccessLevel AccessLevel { get; }

        BrandingPortableSession BrandingPortableSession { get; }

        SharedSession CurrentSharedSession { get; }

        IFlowSession CurrentFlowSession { get; }

        Guid FlowSittingKey { get; }

        void SaveState(IPersistentStorage storage);

        Task ValidateSitting(string sittingKey);

        void Work(Action<RuntimeSession> action);

        T Work<T>(Func<RuntimeSession, T> func);

        void Work(string id, Action<Job> action);

        T Work<T>(string id, Func<Job, T> func);

        /// <summary>
        /// The id forms give the callback a Job, and this form also passes the RuntimeSession.
        /// </summary>
        T Work<T>(string id, Func<Job, RuntimeSession, T> func);
    }
}
