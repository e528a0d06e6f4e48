/*
 * Read-only session identity: sitting and session keys as Guids, plus user, language and device.
 */
using System;

namespace Elberix.Flow.Client.Portal2.Misc
{
    public interface ISessionContext
    {
        public Guid SittingKey { get; }
        public Guid SessionKey { get; }
        public string UserName { get; }
        public string Language { get; }
        public string DeviceId { get; }
    }
}
