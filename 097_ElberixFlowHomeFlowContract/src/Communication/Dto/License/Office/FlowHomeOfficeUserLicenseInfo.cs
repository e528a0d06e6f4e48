/*
 * Version 1 element of the office user license list: a user license Guid with the user's name,
 * e-mail and license type, each as a plain string.
 */
using Elberix.Framework.Serialization.BackwardCompatibility;
using System;

namespace Elberix.FlowHome.Flow.Contract.Communication.Dto.License.Office
{
    public class FlowHomeOfficeUserLicenseInfo : BcObject
    {
        public Guid UserLicenseKey { get; set; }

        public string UserName { get; set; }

        public string UserEmail { get; set; }

        public string LicenseType { get; set; }

        public FlowHomeOfficeUserLicenseInfo() => Version = 1;

        public override ZalsaZoSerializable GetFromPreviousVersion(BcJObject jObject) => throw new NotImplementedException();
    }
}
