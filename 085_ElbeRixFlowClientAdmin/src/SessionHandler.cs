/*
 * Keeps one process-wide session state for the admin client and fans the start and end of a
 * session out to registered dependent objects. Each object gets the most recent session when it
 * registers, if one exists, and again whenever StartSession runs. When a session is inactivated,
 * subscribers are asked to prompt a take-back, which TakeBackSitting performs while setting Retry;
 * without subscribers the session ends directly. EndSession lets dependents veto a soft end before
 * it clears the session and raises ShowLogin.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ElbeRix.Flow.Client.Admin;
using ElbeRix.Flow.Communication.Interfaces;
using ElbeRix.Framework.Diagnostic;

namespace ElbeRix.Flow.Client.Admin
{
    public class SessionHandler
    {
        private IAdminSession lastStartedSession = null;

        public static SessionHandler Current
        {
            get
            {
                // Created on first access and reused after that; the private constructor makes
                // this the only source of an instance.
                return currentInstance ?? (currentInstance = new SessionHandler());
            }
        }

        private static SessionHandler currentInstance = null;

        /// <summary>
        /// Keeps a list which holds references to all sessionobjects which must be informed about a session, once a session has been startet
        /// </summary>
        private readonly List<ISessionDependentObject> sessionDependentObjects = new List<ISessionDependentObject>();

        public event EventHandler<string> PromptTakeBackSession;

        public event EventHandler ShowLogin;

        public bool Retry { get => retryCall; }

        private bool retryCall = false;

        private SessionHandler() { }

        public void RegisterSessionDependentObject(ISessionDependentObject sessionDependentObject)
        {
            // A repeated registration is not added twice, but the current session is still
            // provided to it again.
            if (!sessionDependentObjects.Contains(sessionDependentObject))
            {
                sessionDependentObjects.Add(sessionDependentObject);
            }

            if (lastStartedSession != null)
            {
                sessionDependentObject.ProvideSession(lastStartedSession);
            }
        }

        public void UnregisterSessionDependentObject(ISessionDependentObject sessionDependentObject)
        {
            if (sessionDependentObjects.Contains(sessionDependentObject))
            {
                sessionDependentObjects.Remove(sessionDependentObject);
            }
        }

        public void StartSession(IAdminSession session)
        {
            lastStartedSession = session;

            // Iterates over a copy so that an object can register or unregister inside
            // ProvideSession without breaking the loop.
            foreach (ISessionDependentObject o in sessionDependentObjects.ToArray())
            {
                o.ProvideSession(lastStartedSession);
            }
        }

        internal void InactivateSession(string message)
        {
            // Retry is cleared here and set only by TakeBackSitting, so it shows whether a
            // take-back was attempted after the last inactivation.
            retryCall = false;

            if (PromptTakeBackSession != null)
            {
                PromptTakeBackSession(this, message);
            }
            else
            {
                EndSession();
            }
        }

        public Task TakeBackSitting()
        {
            retryCall = true;
            // Needs a started session, because both keys are read from lastStartedSession when the
            // lambda runs.
            return RootTimeMeasurement.MeasureAsync(measurement =>
                lastStartedSession.FlowSession.CreateAuthenticationBus().CallAsync(
                    (IAuthenticationServer auth, TimeMeasurement measure) 
                        => auth.TakeSession(lastStartedSession.FlowSession.SessionKey, lastStartedSession.FlowSession.SittingKey), measurement));
        }

        public void EndSession(bool hard = false)
        {
            bool cancel = false;
            if (!hard) // Prüft, ob die Session beendet werden darf, falls die Session nicht durch einen harten Schnitt (Server-Session Timeout) abgelaufen ist. // Default: hard = false.
            {
                foreach (ISessionDependentObject o in sessionDependentObjects)
                {
                    // The first refusal stops the loop, so later objects are not asked, the
                    // session is kept and ShowLogin is not raised.
                    if (!o.TryUnloadSessionDependencies())
                    {
                        cancel = true;
                        break;
                    }
                }
            }

            if (!cancel)
            {
                // Cleared before the notifications, so an object that registers during
                // SessionEnded is not handed the ended session.
                lastStartedSession = null;

                foreach (var so in sessionDependentObjects.ToArray()) // Session beenden
                {
                    so.SessionEnded(hard);
                }

                ShowLogin?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
