/*
 * Upgrades an archived license violation reason. It stamps jObject with the receiver's runtime
 * type name as "FullName, AssemblyName", sets version 2, and reads the object back as
 * LicenseViolationReason.
 */
using Elberix.Framework.Serialization.BackwardCompatibility;
using Elberix.FlowHome.Flow.Contract.Communication.Dto.License.Content;
using System;

namespace Elberix.FlowHome.Flow.Contract.Communication.Dto.Archive._SerializationExtension
{
    public static class LicenseViolationReasonSerializationExtension
    {
        public static ZalsaZoSerializable MapFromPreviousVersion(this LicenseViolationReason violationReason, BcJObject jObject)
        {
            // GetType returns the runtime type, so when the receiver is a subclass, the subclass
            // name is recorded.
            Type violationReasonType = violationReason.GetType();
            jObject.UpdateObjectTypeName($"{violationReasonType.FullName}, {violationReasonType.Assembly.GetName().Name}");

            jObject.UpdateBcVersion(2);
            return BcSerializer.DeserializeArchive<LicenseViolationReason>(jObject);
        }
    }
}
