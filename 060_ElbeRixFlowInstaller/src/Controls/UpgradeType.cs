/*
 * Enumerates upgrade kinds: None, ServicePack, ServicePackRevision, Minor and Major, then a
 * Downgrade value for each.
 */
namespace ElbeRix.Flow.Installer.Controls
{
    public enum UpgradeType
    {
        None,
        ServicePack,
        ServicePackRevision,
        Minor,
        Major,
        ServicePackDowngrade,
        ServicePackRevisionDowngrade,
        MinorDowngrade,
        MajorDowngrade
    }
}
