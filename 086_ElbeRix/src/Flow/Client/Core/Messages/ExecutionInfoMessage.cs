/*
 * Messenger message carrying an ExecutionInfo from its sender; the constructor rejects null with
 * ArgumentNullException, so subscribers can rely on the value being set.
 */
using System;
using Cirrious.MvvmCross.Plugins.Messenger;
using ElbeRix.Flow.Common;

namespace ElbeRix.Flow.Client.Core.Messages
{
    public class ExecutionInfoMessage : MvxMessage
    {
        public ExecutionInfo ExecutionInfo { get; private set; }

        public ExecutionInfoMessage(object sender, ExecutionInfo executionInfo)
            : base(sender)
        {
            if (executionInfo == null) throw new ArgumentNullException("executionInfo");
            ExecutionInfo = executionInfo;
        }
    }
}
