using Autofac;

namespace ElbeRix.Framework.DotNet.DependencyInjection;

/// <summary>
/// Base of a web host's container setup: a derived bootstrapper sets Instance, then Run has it
/// register its types on Builder and builds the Container the host resolves from.
/// </summary>
public abstract class AutofacBootstraper
{
    protected static AutofacBootstraper Instance { get; set; }

    protected static ContainerBuilder Builder { get; private set; }

    public static IContainer Container { get; private set; }

    protected static void Run()
    {
        Builder = new ContainerBuilder();
        Instance.Register();
        Container = Builder.Build();
    }

    protected abstract void Register();
}
