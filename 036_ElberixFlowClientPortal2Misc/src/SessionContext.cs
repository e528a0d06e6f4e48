/*
 * Immutable record of the caller's session identity: sitting and session keys, user name, language
 * and device id, each checked as non-empty at construction.
 */
using System;

namespace Elberix.Flow.Client.Portal2.Misc
{
    public class SessionContext : ISessionContext
    {
        public SessionContext(Guid sittingKey, Guid sessionKey, string userName, string language, string deviceId)
        {
            // The switch matches any Guid through the empty property pattern, so it acts as an
            // ordered chain of guards and the first empty value throws. For example, an empty
            // sitting key together with an empty user name reports only sittingKey.
            switch (sittingKey)
            {
                case { } when sittingKey == Guid.Empty:
                    // Empty values are reported as ArgumentNullException, Guid.Empty included.
                    throw new ArgumentNullException(nameof(sittingKey));
                case { } when sessionKey == Guid.Empty:
                    throw new ArgumentNullException(nameof(sessionKey));
                case { } when string.IsNullOrEmpty(userName):
                    throw new ArgumentNullException(nameof(userName));
                case { } when string.IsNullOrEmpty(language):
                    throw new ArgumentNullException(nameof(language));
                case { } when string.IsNullOrEmpty(deviceId):
                    throw new ArgumentNullException(nameof(deviceId));
            }

            SittingKey = sittingKey;
            SessionKey = sessionKey;
            UserName = userName;
            Language = language;
            DeviceId = deviceId;
        }

        /// <inheritdoc />
        public Guid SittingKey { get; }

        /// <inheritdoc />
        public Guid SessionKey { get; }

        /// <inheritdoc />
        public string UserName { get; }

        /// <inheritdoc />
        public string Language { get; }

        /// <inheritdoc />
        public string DeviceId { get; }
    }
}
