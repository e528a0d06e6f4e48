/*
 * Reports the plug-in's fixed current version and compares other versions with it. The inputs are
 * the portal's stored "Version" property, a major number, or a version string whose successor
 * comes from a table of released versions.
 */
using System;
using System.Linq;
using ElbeRix.Portal.DAL.Entities.Portal;
using ElbeRix.Portal.DAL.Repositories;
using ElbeRix.Portal.Interfaces;

namespace ElbeRix.Portal.PortletPlugin
{
    public class VersionService: IVersionService
    {
        private readonly PortalUnitOfWork portalUnitOfWork;

        public Version CurrentVersion
        {
            get
            {
                return new Version(6, 8, 0, 14);
            }
        }

        public Version LatestSqlServerVersion
        {
            get
            {
                return new Version(6, 3, 0, 3);
            }
        }

        public VersionService()
        {
            
        }

        public VersionService(PortalUnitOfWork portalUnitOfWork)
        {
            this.portalUnitOfWork = portalUnitOfWork ?? throw new ArgumentNullException("portalUnitOfWork");
        }

        /// <summary>
        /// This needs the unit-of-work constructor. The portal is up to date when its stored
        /// version is at least 6.8.0.14. SingleOrDefault throws if more than one property has the
        /// key "Version".
        /// </summary>
        public bool IsPortalUpToDate()
        {
            PortalProperty versionProperty = this.portalUnitOfWork.PortalPropertyRepository.Get()
               .Where(x => x.PropertyKey == "Version")
               .SingleOrDefault();

            Version portalVersion = new Version(versionProperty.PropertyValue);

            return portalVersion >= this.CurrentVersion;
        }

        /// <summary>
        /// The released versions that plug-in migrations lead to, oldest first.
        /// </summary>
        private static readonly Version[] ReleasedVersions =
        {
            new Version(5, 10, 1, 0), new Version(5, 10, 2, 0), new Version(5, 10, 2, 1), new Version(5, 10, 2, 2), new Version(5, 10, 4, 0)
        };

        public string GetShortVersion()
        {
            // ToString(3) keeps only major, minor and build, so the result is "6.8.0".
            return this.CurrentVersion.ToString(3);
        }

        /// <summary>
        /// The first released version after the given one; past the last, the given version's
        /// successor is CurrentVersion, and CurrentVersion (or a later one) has none but itself.
        /// </summary>
        public string GetNextVersion(string version)
        {
            var given = new Version(version);
            var next = ReleasedVersions.FirstOrDefault(x => x > given) ?? this.CurrentVersion;
            return (next > given ? next : given).ToString();
        }

        public bool MajorVersionsCompatible(Version version)
        {
            // Only Major is compared, so both 6.0 and 6.99 count as compatible with 6.8.0.14.
            return this.CurrentVersion.Major == version.Major;
        }
    }
}
