/*
 * Key names for persisted executions, execution states, treasures, suitcases and sub-tasks; each
 * value is the literal key text, so changing one changes the stored key.
 */
namespace ElbeRix.Flow.Client.Runtime.Persistence
{
    public static class PersistentStorageKeys
    {
        public const string EXECUTIONS_KEY = "Executions";
        public const string EXECUTION_KEY = "Execution";
        public const string EXECUTION_STATES_KEY = "States";
        public const string TREASURES_KEY = "Treasures";
        public const string SUITCASES_KEY = "Suitcases";
        public const string EXECUTION_SUB_TASKS_KEY = "Subtasks";
    }
}
