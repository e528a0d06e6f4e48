/*
 * Names the string keys for application metadata, grouped by topic. The groups cover naming and
 * descriptions, process identity and design language, icon and color, and monitoring. Others cover
 * creation and publication, offline resources, origin, store and home, business segment and tags,
 * design statistics, estimates and costs, usage counts, the seed flag and the commit message. Each
 * value is its constant's name in PascalCase, except IS_SEED_WORKFLOW, whose value starts with a
 * lowercase letter. Because these are const strings, their values are compiled into every caller,
 * so changing one requires recompiling the code that uses it.
 */
namespace ElbeRix.Flow.Communication.DC.WorkflowAdministration
{
    /// <summary>
    /// Contains only const members, which are read through the type name, so no instance is ever
    /// needed.
    /// </summary>
    public class ApplicationMetaDataKeys
    {
        public const string APPLICATION_NAME = "ApplicationName";
        public const string APPLICATION_SHORT_NAME = "ApplicationShortName";
        public const string APPLICATION_SHORT_DESCRIPTION = "ApplicationShortDescription";
        public const string APPLICATION_LONG_DESCRIPTION = "ApplicationLongDescription";
        public const string PROCESS_ID_TEMPLATE = "ProcessIdTemplate";
        public const string PROCESS_CUSTOMER_ID = "ProcessCustomerId";
        public const string DESIGN_LANGUAGE = "DesignLanguage";
        public const string ICON_STRING_NAME = "IconStringName";
        public const string BACKGROUND_COLOR_INDEX = "BackgroundColorIndex";


        public const string PARTICIPATE_IN_MONITORING = "ParticipateInMonitoring";

        public const string CREATED_BY = "CreatedBy";
        public const string CREATED_DATE = "CreatedDate";
        public const string CREATED_BY_ORG = "CreatedByOrg";

        /// <summary>
        /// Publication keys, kept apart from the creation keys above: the latest version and who
        /// published it and when.
        /// </summary>
        public const string LATEST_VERSION = "LatestVersion";
        public const string PUBLISHED_BY = "PublishedBy";
        public const string PUBLISHED_DATE = "PublishedDate";

        /// <summary>
        /// Keys for offline resources and their update interval.
        /// </summary>
        public const string OFFLINE_RESOURCE = "OfflineResource";
        public const string OFFLINE_UPDATE_INTERVAL = "OfflineUpdateInterval";

        public const string ENVIRONMENT_ORIGIN = "EnvironmentOrigin";
        public const string ORIGIN_FLOW_VERSION = "OriginFlowVersion";
        public const string ORIGIN_WORKFLOW_VERSION = "OriginWorkflowVersion";

        /// <summary>
        /// Seven store keys covering product identity and version, publisher, link, and support
        /// status, provider and link.
        /// </summary>
        public const string FLOW_STORE_PRODUCT_ID = "FlowStoreProductId";
        public const string FLOW_STORE_PRODUCT_VERSION = "FlowStoreProductVersion";
        public const string FLOW_STORE_PUBLISHED_BY = "FlowStorePublishedBy";
        public const string FLOW_STORE_PRODUCT_LINK = "FlowStoreProductLink";
        public const string FLOW_STORE_SUPPORTED = "FlowStoreSupported";
        public const string FLOW_STORE_SUPPORTED_BY = "FlowStoreSupportedBy";
        public const string FLOW_STORE_SUPPORT_LINK = "FlowStoreSupportLink";

        public const string FLOW_HOME_AVAILABILITY_LEVEL = "FlowHomeAvailabilityLevel";
        public const string FLOW_HOME_LAST_UPLOADED = "FlowHomeLastUploaded";

        public const string PROCESS_BUSINESS_SEGMENT = "ProcessBusinessSegment";
        public const string CUSTOMER_PROCESS = "CustomerProcess";
        public const string PROCESS_TAGS = "ProcessTags";

        public const string DESIGN_STAT_TOTAL_DESIGN_TIME = "DesignStatTotalDesignTime";

        /// <summary>
        /// Estimate and cost keys; only their names are fixed here, and any number stored under
        /// them must be written and read as text by whoever uses them.
        /// </summary>
        public const string ESTIMATED_DESIGN_HOURS = "EstimatedDesignHours";
        public const string ESTIMATED_BASELINE_CYCLE_TIME = "EstimatedBaselineCycleTime";
        public const string ESTIMATED_BASELINE_CYCLE_COST = "EstimatedBaselineCycleCost";
        public const string ESTIMATED_BASELINE_ONETIME_COST = "EstimatedBaselineOnetimeCost";
        public const string LABOR_COST_PER_HOUR = "LaborCostPerHour";

        /// <summary>
        /// Usage statistics keys: average cycle time, total and weekly start counts, participant
        /// count and last start.
        /// </summary>
        public const string AVERAGE_CYCLE_TIME = "AverageCycleTime";
        public const string START_COUNT_TOTAL = "StartCountTotal";
        public const string START_COUNT_PER_WEEK = "StartCountPerWeek";
        public const string PARTICIPANT_COUNT = "ParticipantCount";
        public const string LAST_STARTED = "LastStarted";

        /// <summary>
        /// The only value starting with a lowercase letter. Default string comparison is
        /// case-sensitive, so spell it exactly when using it as a lookup key.
        /// </summary>
        public const string IS_SEED_WORKFLOW = "isSeedWorkflow";

        public const string FORCE_COMMIT_MESSAGE = "ForceCommitMessage";
    }
}
