/*
 * Messenger message carrying a Guid token from its sender; any Guid, including Guid.Empty, is
 * accepted as given.
 */
using System;
using Cirrious.MvvmCross.Plugins.Messenger;

namespace ElbeRix.Flow.Client.Core.Messages
{
    public class LostSessionMessage : MvxMessage
    {
        public Guid Token { get; private set; }

        public LostSessionMessage(object sender, Guid token)
            : base(sender)
        {
            Token = token;
        }
    }
}
