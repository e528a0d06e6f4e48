using Microsoft.Practices.Unity;
using System;
using System.Runtime.Remoting.Messaging;

namespace ElbeRix.NoXamarinCommon.DependencyInjection
{
    public class PerCallContexLifetimeManager : LifetimeManager
    {
        private readonly string key = Guid.NewGuid().ToString();

        public override Object GetValue()
        {
            return CallContext.LogicalGetData(key);
        }

        public override void RemoveValue()
        {
            CallContext.LogicalSetData(key, null);
        }

        public override void SetValue(Object newValue)
        {
            CallContext.LogicalSetData(key, newValue);
        }
    }
}
