/*
 * Declares the string key names used for application metadata entries. The groups are naming and
 * description, process identity, design and display settings, authorship and publication, offline
 * settings, origin versions, flow store and flow home details, and process statistics and
 * estimates, followed by a seed workflow flag. The class holds no instance state; every member is
 * a compile-time constant. Code that reads or writes an entry refers to one of these names instead
 * of repeating the literal text.
 */
namespace ElbeRix.Flow.Communication.DC.WorkflowAdministration
{
    public class ApplicationMetaDataKeys
    {
        /// <summary>
        /// Because these are const fields, their values are inlined into the code that uses them,
        /// so changing a value needs a rebuild of that code as well.
        /// </summary>
        public const string APPLICATION_NAME = "ApplicationName";
        public const string APPLICATION_SHORT_NAME = "ApplicationShortName";
        public const string APPLICATION_SHORT_DESCRIPTION = "ApplicationShortDescription";
        public const string APPLICATION_LONG_DESCRIPTION = "ApplicationLongDescription";
        public const string PROCESS_ID_TEMPLATE = "ProcessIdTemplate";

        /// <summary>
        /// The customer id key stands apart from the template key above it but has the same form.
        /// </summary>
        public const string PROCESS_CUSTOMER_ID = "ProcessCustomerId";

        public const string DESIGN_LANGUAGE = "DesignLanguage";
        public const string ICON_STRING_NAME = "IconStringName";
        public const string BACKGROUND_COLOR_INDEX = "BackgroundColorIndex";
        public const string PARTICIPATE_IN_MONITORING = "ParticipateInMonitoring";
        public const string CREATED_BY = "CreatedBy";
        public const string CREATED_DATE = "CreatedDate";
        public const string CREATED_BY_ORG = "CreatedByOrg";
        public const string LATEST_VERSION = "LatestVersion";
        public const string PUBLISHED_BY = "PublishedBy";
        public const string PUBLISHED_DATE = "PublishedDate";
        public const string OFFLINE_RESOURCE = "OfflineResource";
        public const string OFFLINE_UPDATE_INTERVAL = "OfflineUpdateInterval";
        public const string ENVIRONMENT_ORIGIN = "EnvironmentOrigin";
        public const string ORIGIN_FLOW_VERSION = "OriginFlowVersion";
        public const string ORIGIN_WORKFLOW_VERSION = "OriginWorkflowVersion";
        public const string FLOW_STORE_PRODUCT_ID = "FlowStoreProductId";
        public const string FLOW_STORE_PRODUCT_VERSION = "FlowStoreProductVersion";
        public const string FLOW_STORE_PUBLISHED_BY = "FlowStorePublishedBy";
        public const string FLOW_STORE_PRODUCT_LINK = "FlowStoreProductLink";
        public const string FLOW_STORE_SUPPORTED = "FlowStoreSupported";
        public const string FLOW_STORE_SUPPORTED_BY = "FlowStoreSupportedBy";
        public const string FLOW_STORE_SUPPORT_LINK = "FlowStoreSupportLink";
        public const string FLOW_HOME_AVAILABILITY_LEVEL = "FlowHomeAvailabilityLevel";
        public const string FLOW_HOME_LAST_UPLOADED = "FlowHomeLastUploaded";

        /// <summary>
        /// Keys from here on describe process classification, design statistics, cost and time
        /// estimates and start counts.
        /// </summary>
        public const string PROCESS_BUSINESS_SEGMENT = "ProcessBusinessSegment";
        public const string CUSTOMER_PROCESS = "CustomerProcess";
        public const string PROCESS_TAGS = "ProcessTags";
        public const string DESIGN_STAT_TOTAL_DESIGN_TIME = "DesignStatTotalDesignTime";
        public const string ESTIMATED_DESIGN_HOURS = "EstimatedDesignHours";
        public const string ESTIMATED_BASELINE_CYCLE_TIME = "EstimatedBaselineCycleTime";
        public const string ESTIMATED_BASELINE_CYCLE_COST = "EstimatedBaselineCycleCost";
        public const string ESTIMATED_BASELINE_ONETIME_COST = "EstimatedBaselineOnetimeCost";
        public const string LABOR_COST_PER_HOUR = "LaborCostPerHour";
        public const string AVERAGE_CYCLE_TIME = "AverageCycleTime";
        public const string START_COUNT_TOTAL = "StartCountTotal";
        public const string START_COUNT_PER_WEEK = "StartCountPerWeek";
        public const string PARTICIPANT_COUNT = "ParticipantCount";
        public const string LAST_STARTED = "LastStarted";

        /// <summary>
        /// The value starts with a lowercase letter, unlike the other keys, so an ordinal or
        /// case-sensitive lookup must use this exact spelling.
        /// </summary>
        public const string IS_SEED_WORKFLOW = "isSeedWorkflow";
    }
}
