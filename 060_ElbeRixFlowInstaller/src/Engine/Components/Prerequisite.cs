/*
 * Defines named system requirements that components return from GetPrerequisites. Each one answers
 * Fulfilled by calling RegistryService each time the property is read, with no caching. Name is
 * set once through the protected constructor, so a subclass only picks its label and its
 * RegistryService check.
 */
namespace ElbeRix.Flow.Installer.Engine.Components
{
    public abstract class Prerequisite
    {
        protected Prerequisite(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        public abstract bool Fulfilled { get; }
    }

    public sealed class IisPrerequisite : Prerequisite
    {
        public IisPrerequisite() : base("IIS")
        {
        }

        public override bool Fulfilled => RegistryService.GetIIS();
    }

    public sealed class AspNetPrerequisite : Prerequisite
    {
        public AspNetPrerequisite() : base("ASP.NET")
        {
        }

        public override bool Fulfilled => RegistryService.GetAspNet();
    }

    public sealed class WinAuthenticationPrerequisite : Prerequisite
    {
        public WinAuthenticationPrerequisite() : base("Windows Authentication")
        {
        }

        public override bool Fulfilled => RegistryService.GetWindowsAuthentication();
    }

    /// <summary>
    /// Listed by ServerComponent, whose Quartz setup turns on preloadEnabled, an IIS Application
    /// Initialization setting.
    /// </summary>
    public sealed class IisApplicationInit : Prerequisite
    {
        public IisApplicationInit() : base("Application Initialization")
        {
        }

        public override bool Fulfilled => RegistryService.GetApplicationInit();
    }
}
