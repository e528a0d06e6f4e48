/*
 * Constant key strings for the connection settings: server type, credentials, instance,
 * run-as-flow-user, initialization and cleanup commands, command timeout and pooling. Each setting
 * is read and written under one shared spelling.
 */
namespace Elberix.Connector.Database.Shared
{
    public class DatabaseConnectionParameterTags
    {
        public const string CONFIG_SERVER_TYPE_TAG = "serverType";
        public const string CONFIG_USER_NAME_TAG = "userName";
        public const string CONFIG_PASSWORD_TAG = "password";
        public const string CONFIG_INSTANCE_TAG = "instance";
        public const string CONFIG_RUN_AS_FLOW_USER_TAG = "runAsFlowUser";
        public const string CONFIG_INITIALIZATION_COMMAND_TAG = "initializationCommand";
        public const string CONFIG_CLEANUP_COMMAND_TAG = "cleanupCommand";
        public const string CONFIG_COMMAND_TIMEOUT_TAG = "commandTimeout";
        public const string CONFIG_POOLING_TAG = "pooling";
    }
}
