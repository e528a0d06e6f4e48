/*
 * Bundles the four vaults so they can be passed around as one object. The constructor only stores
 * each vault in a get-only property, so after construction no property can point to a different
 * vault.
 */
namespace ElbeRix.Flow.Server.Vault
{
    public class VaultContainer
    {
        public VaultContainer(
           FlowServerObjectVault fsoSourceVault,
           ExecutionVault executionSourceVault,
           LogoVault logoVault,
           WorkflowVault workflowSourceVault)
        {
            FlowServerVault = fsoSourceVault;
            ExecutionSourceVault = executionSourceVault;
            LogoVault = logoVault;
            WorkflowSourceVault = workflowSourceVault;
        }

        public FlowServerObjectVault FlowServerVault { get; }
        public ExecutionVault ExecutionSourceVault { get; }
        public LogoVault LogoVault { get; }
        public WorkflowVault WorkflowSourceVault { get; }
    }
}
