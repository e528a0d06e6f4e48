/*
 * Picks the task configuration screen for a Flow user and role. Unless only information is asked
 * for, it loads that screen's file and any additional files from disk into the result.
 * UpdateConfiguration swaps the whole list, and the next lookup reads the new one.
 */
using Elberix.Connector.Service.Core.Areas.Miscellaneous.Model;
using Elberix.Connector.Service.Core.Areas.Runtime;

namespace Elberix.Connector.Service.Core.Areas.Miscellaneous.Repositories;

/// <summary>
/// The task configuration screens from UI:TaskConfigurations; a screen is read from its file when
/// asked for. The first configuration whose user and role match (empty matches any) wins.
/// </summary>
public class UIRepository(List<UITaskConfiguration> configurations) : IUIRepository
{
    private List<UITaskConfiguration> configurations = configurations;

    public async Task<UIImplementation> GetConfigurationUI(string flowUser, string flowRole, bool informationOnly, IRequestContext requestContext, CancellationToken cancellationToken)
    {
        // An empty setting matches any value; otherwise the match ignores case, so a configured
        // "Admin" matches an asked "admin".
        static bool Matches(string configured, string asked) => string.IsNullOrEmpty(configured) || string.Equals(configured, asked, StringComparison.OrdinalIgnoreCase);

        // Entries are tried in list order, so a specific entry must come before one with an empty
        // user or role.
        var configuration = configurations.FirstOrDefault(c => Matches(c.FlowUser, flowUser) && Matches(c.FlowRole, flowRole));
        if (configuration == null)
            return null;

        // Only the file name leaves the repository; the configured directory path is dropped.
        var ui = new UIImplementation
        {
            FileName = Path.GetFileName(configuration.FileName),
            IsCompressed = configuration.IsCompressed,
            UIKind = configuration.UIKind,
            Editor = configuration.Editor,
            AdditionalFiles = new List<UIAdditionalFile>()
        };
        // Returns with Binary unset and no additional files read.
        if (informationOnly)
            return ui;

        ui.Binary = await File.ReadAllBytesAsync(configuration.FileName, cancellationToken);
        // A null AdditionalFiles list counts as empty.
        foreach (var file in configuration.AdditionalFiles ?? new List<UIAdditionalFile>())
            ui.AdditionalFiles.Add(new UIAdditionalFile { FileName = Path.GetFileName(file.FileName), Version = file.Version, Binary = await File.ReadAllBytesAsync(file.FileName, cancellationToken) });
        return ui;
    }

    void IUIRepository.UpdateConfiguration(List<UITaskConfiguration> configurations) => this.configurations = configurations;
}
