/*
 * Gives every derived controller lazily read caller identity taken from request headers: the
 * sitting key, session key, language, user name and device id. Each getter returns its cached
 * field if set. Otherwise it reads the header through the injected reader, stores the value and
 * returns it. It raises NcUnauthorizedException when the header is absent or, for the two keys,
 * not a non-empty GUID. SessionContext combines all five getters, so reading it demands every
 * header. The nested Reveal class reaches the protected setters so a caller can replace any of
 * these values before they are first read.
 */
using System;
using Microsoft.AspNetCore.Mvc;
using Elberix.Flow.Client.Portal2.Misc;
using Elberix.Flow.Client.Portal2.Misc.Exceptions;
using Elberix.Flow.Client.Portal2.Web.Api.Misc;

namespace Elberix.Flow.Client.Portal2.Web.Api.Api
{
    /// <summary>
    ///     The base controller from which all controllers derive.
    /// </summary>
    public class BaseController : ControllerBase
    {
        /// <summary>
        /// Supplies the header names to look up; headersReader does the actual lookups against
        /// Request.Headers.
        /// </summary>
        private readonly IHeaders headers;
        private readonly IHeadersReader headersReader;

        /// <summary>
        /// These backing fields double as a cache for one controller instance. Guid.Empty, or a
        /// null or empty string, means not read yet, so the header is consulted again on the next
        /// access.
        /// </summary>
        private Guid sittingKey;
        private Guid sessionKey;
        private string language;
        private string userName;
        private string deviceId;

        /// <summary>
        /// Built once on first access and then reused, so later changes to the individual key or
        /// name fields are not reflected in it.
        /// </summary>
        private ISessionContext sessionContext;

        public BaseController(IHeaders headers, IHeadersReader headersReader)
        {
            this.headers = headers ?? throw new ArgumentNullException(nameof(headers));
            this.headersReader = headersReader ?? throw new ArgumentNullException(nameof(headersReader));
        }

        public Guid SittingKey
        {
            get
            {
                if (sittingKey != Guid.Empty)
                {
                    return sittingKey;
                }

                if (!headersReader.ContainsKey(Request.Headers, headers.SittingKey))
                {
                    throw new NcUnauthorizedException();
                }

                // A value that fails to parse leaves sittingKey at Guid.Empty, which the next
                // check rejects with the same unauthorized error as a missing header.
                Guid.TryParse(headersReader.GetValue(Request.Headers, headers.SittingKey), out sittingKey);
                _ = sittingKey;
                if (sittingKey == Guid.Empty)
                {
                    throw new NcUnauthorizedException();
                }

                return sittingKey;
            }

            // Setting a value before the first read skips the header lookup entirely; setting
            // Guid.Empty brings the header lookup back.
            protected set => sittingKey = value;
        }

        public Guid SessionKey
        {
            get
            {
                if (sessionKey != Guid.Empty)
                {
                    return sessionKey;
                }

                if (!headersReader.ContainsKey(Request.Headers, headers.SessionKey))
                {
                    throw new NcUnauthorizedException();
                }

                // Parsed like SittingKey: an unparsable value ends as Guid.Empty and is rejected
                // below.
                Guid.TryParse(headersReader.GetValue(Request.Headers, headers.SessionKey), out sessionKey);
                _ = sessionKey;
                if (sessionKey == Guid.Empty)
                {
                    throw new NcUnauthorizedException();
                }

                return sessionKey;
            }

            protected set => sessionKey = value;
        }

        public string Language
        {
            get
            {
                if (!string.IsNullOrEmpty(language))
                {
                    return language;
                }

                if (!headersReader.ContainsKey(Request.Headers, headers.Language))
                {
                    throw new NcUnauthorizedException();
                }

                // Unlike the keys, the value is not validated; an empty value is returned as is
                // but, being empty, is read from the headers again on the next access.
                language = headersReader.GetValue(Request.Headers, headers.Language);

                return language;
            }

            protected set => language = value;
        }

        public string UserName
        {
            get
            {
                if (!string.IsNullOrEmpty(userName))
                {
                    return userName;
                }

                if (!headersReader.ContainsKey(Request.Headers, headers.User))
                {
                    throw new NcUnauthorizedException();
                }

                userName = headersReader.GetValue(Request.Headers, headers.User);

                return userName;
            }

            protected set => userName = value;
        }

        public string DeviceId
        {
            get
            {
                if (!string.IsNullOrEmpty(deviceId))
                {
                    return deviceId;
                }

                if (!headersReader.ContainsKey(Request.Headers, headers.DeviceId))
                {
                    throw new NcUnauthorizedException();
                }

                deviceId = headersReader.GetValue(Request.Headers, headers.DeviceId);

                return deviceId;
            }

            protected set => deviceId = value;
        }

        public ISessionContext SessionContext
        {
            get
            {
                if (sessionContext != null)
                {
                    return sessionContext;
                }

                // Arguments run left to right (sitting key, session key, user name, language,
                // device id), so a missing sitting key header throws before the others are looked
                // at.
                sessionContext = new SessionContext(SittingKey, SessionKey, UserName, Language, DeviceId);

                return sessionContext;
            }

            protected set => sessionContext = value;
        }

        /// <summary>
        ///     Exposes the protected setters so that a customized session context can be used for the current request, to change user for instance
        /// </summary>
        public static class Reveal
        {
            /// <summary>
            ///     Reveals the SittingKey setter
            /// </summary>
            /// <param name="controller"></param>
            /// <param name="sittingKey"></param>
            public static void SetSittingKey(BaseController controller, Guid sittingKey)
            {
                // Goes through the protected setter, which is reachable because Reveal is nested
                // inside BaseController. Call it before SessionContext is first read, or the
                // cached context keeps the old key.
                controller.SittingKey = sittingKey;
            }

            /// <summary>
            ///     Reveals the Session setter
            /// </summary>
            /// <param name="controller"></param>
            /// <param name="sessionKey"></param>
            public static void SetSessionKey(BaseController controller, Guid sessionKey)
            {
                controller.SessionKey = sessionKey;
            }

            /// <summary>
            ///     Reveals the Language setter
            /// </summary>
            /// <param name="controller"></param>
            /// <param name="language"></param>
            public static void SetLanguage(BaseController controller, string language)
            {
                controller.Language = language;
            }

            /// <summary>
            ///     Reveals the UserName setter
            /// </summary>
            /// <param name="controller"></param>
            /// <param name="user"></param>
            public static void SetUserName(Exports.ExportsController controller, string user)
            {
                controller.UserName = user;
            }

            /// <summary>
            ///     Reveals the DeviceId setter
            /// </summary>
            /// <param name="controller"></param>
            /// <param name="deviceId"></param>
            public static void SetDeviceId(BaseController controller, string deviceId)
            {
                controller.DeviceId = deviceId;
            }

            /// <summary>
            ///     Reveals the SessionContext setter
            /// </summary>
            /// <param name="controller"></param>
            /// <param name="sessionContext"></param>
            public static void SetSessionContext(BaseController controller, SessionContext sessionContext)
            {
                // Replaces the cached context outright; the individual key and name properties are
                // left as they were.
                controller.SessionContext = sessionContext;
            }
        }
    }
}
