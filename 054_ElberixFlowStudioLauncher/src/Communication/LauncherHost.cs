/*
 * Hosts LauncherService at the given base addresses and adds an InstanceProvider built from the
 * passed LauncherContext as a behavior on every contract the base constructor registered.
 */
namespace Elberix.Flow.Studio.Launcher.Communication
{
    using System;
    using System.ServiceModel;

    internal class LauncherHost : ServiceHost
    {
        public LauncherHost(LauncherContext context, params Uri[] baseAddress)
            : base(typeof(LauncherService), baseAddress)
        {
            var provider = new InstanceProvider(context);
            foreach (var element in this.ImplementedContracts.Values)
            {
                element.Behaviors.Add(provider);
            }
        }
    }
}
