/*
 * Declares two yes-or-no feature queries; the implementing class answers each without arguments.
 */
namespace Elberix.Flow.Home.Common.Interfaces
{
    public interface IFlowFeatureRules
    {
        bool HasFeatureDemoLicenseAzure();
        bool HasFeatureApplicationPackage();
    }
}
