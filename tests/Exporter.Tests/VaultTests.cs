/*
 * Checks that the workflow source vault, rooted in a new temporary folder, keeps each workflow's
 * data in a folder of its own and reads it back; the root is deleted afterwards whether or not the
 * asserts pass.
 */
using ElbeRix.Flow.Server.Vault;
using ElbeRix.Framework.Util;

namespace Exporter.Tests;

public class VaultTests
{
    [Fact]
    public async Task WorkflowVaultKeepsEachWorkflowInItsOwnFolderOnDisk()
    {
        var root = Directory.CreateTempSubdirectory().FullName;
        try
        {
            var vault = VaultContainerFactory.AllVaults(root).WorkflowSourceVault;
            var id = Guid.NewGuid();

            await vault.WriteWorkflowData(id, "{\"steps\":[]}");

            // The folder is named by the id's ToShortGuid form and sits under Workflows/files.
            Assert.True(File.Exists(Path.Combine(root, "Workflows", "files", id.ToShortGuid(), "workflow.json")));
            Assert.Equal("{\"steps\":[]}", await vault.ReadWorkflowData(id));
            // No tasks file was written: reading it gives null, not an exception.
            Assert.Null(await vault.ReadConnectorTasks(id));
        }
        finally
        {
            Directory.Delete(root, true);
        }
    }
}
