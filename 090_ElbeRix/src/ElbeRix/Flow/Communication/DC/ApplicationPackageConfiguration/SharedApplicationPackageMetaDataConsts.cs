/*
 * Declares captions and categories for the package metadata fields through SharedFriendlyName,
 * SharedFriendlyCategory and SharedMultiline attributes. The property names match the ten keys
 * SharedApplicationPackageMetaData fills, and BackgroundColorIndex is the one extra name.
 */
using System;

namespace ElbeRix.Flow.Communication.DC.ApplicationPackageConfiguration
{
    public class SharedApplicationPackageMetaDataConsts
    {
        /// <summary>
        /// CreatedByUser is the only instance property and every other one is static, so a
        /// reflection lookup limited to instance or to static properties finds only part of the
        /// set.
        /// </summary>
        [SharedFriendlyCategory("Basic Properties")]
        [SharedFriendlyName("Created By User")]
        public string CreatedByUser { get; set; }

        [SharedFriendlyCategory("Basic Properties")]
        [SharedFriendlyName("Date Created")]
        public static string CreatedDate { get; set; }

        [SharedFriendlyCategory("Basic Properties")]
        [SharedFriendlyName("Package Short Description")]
        [SharedMultiline(true)]
        public static string Description { get; set; }

        [SharedFriendlyCategory("Basic Properties")]
        [SharedFriendlyName("Package Owner")]
        public static string PackageOwner { get; set; }

        [SharedFriendlyCategory("Basic Properties")]
        [SharedFriendlyName("Copyright")]
        public static string Copyright { get; set; }

        [SharedFriendlyCategory("Import Information")]
        [SharedFriendlyName("Environment Origin")]
        public static string EnvironmentOrigin { get; set; }

        [SharedFriendlyCategory("Import Information")]
        [SharedFriendlyName("Original Flow Version")]
        public static string OriginalFlowVersion { get; set; }

        [SharedFriendlyCategory("Process")]
        [SharedFriendlyName("Business Segment")]
        public static string ProcessBusinessSegment { get; set; }

        [SharedFriendlyCategory("Process")]
        [SharedFriendlyName("Process")]
        public static string CustomerProcess { get; set; }
        /// <summary>
        /// These two carry no attributes, so they have no caption or category.
        /// </summary>
        public static string BackgroundColorIndex { get; set; }
        public static string ImageString { get; set; }
    }
}
