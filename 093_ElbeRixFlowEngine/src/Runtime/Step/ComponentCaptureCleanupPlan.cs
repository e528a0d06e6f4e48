/*
 * Deletes stored environments that no captured component still needs. Obsolete components offer
 * their current and historical identifiers as candidates, retained ones only their historical
 * identifiers. Any identifier that is current for a retained component is kept. After each
 * removal, every capture listing that identifier in its history forgets it.
 */
using ElbeRix.Flow.Engine.Values;
using ElbeRix.Framework.Storage;

namespace ElbeRix.Flow.Engine.Runtime.Step;

internal static class ComponentCaptureCleanupPlan
{
    internal static async ValueTask RemoveIfPossible(
        IPersistentStorage storage,
        IEnumerable<ComponentStepInstance> obsoleteComponents,
        IEnumerable<ComponentStepInstance> retainedComponents)
    {
        var candidates = new HashSet<Guid>();
        var ownersByIdentifier = new Dictionary<Guid, HashSet<ComponentCapture>>();
        var retainedLineages = retainedComponents
            .Select(component => component.GetCaptureLineage())
            .ToArray();

        foreach (var component in obsoleteComponents)
            AddCandidates(component.GetCaptureLineage(), candidates, ownersByIdentifier, true);

        // Example: obsolete has current X and history [Y]; retained has current Y and history [Z].
        // Candidates are X, Y and Z, Y is kept, and X and Z are removed.
        foreach (var lineage in retainedLineages)
            AddCandidates(lineage, candidates, ownersByIdentifier, false);

        var identifiersToKeep = retainedLineages
            .Select(lineage => lineage.CurrentIdentifier)
            .ToHashSet();

        foreach (var identifier in candidates)
        {
            if (identifiersToKeep.Contains(identifier))
                continue;

            // Removals run one at a time. If one throws, the remaining candidates are left
            // untouched.
            await BinaryEnvironmentStore.RemoveStoredEnvironment(identifier, storage);

            // An identifier seen only as an obsolete current one has no owners, so nothing is left
            // to forget.
            if (!ownersByIdentifier.Remove(identifier, out var owners))
                continue;

            foreach (var owner in owners)
                owner.ForgetHistoricalIdentifier(identifier);
        }
    }

    private static void AddCandidates(
        ComponentCapture.CaptureLineage lineage,
        HashSet<Guid> identifiers,
        Dictionary<Guid, HashSet<ComponentCapture>> ownersByIdentifier,
        bool includeCurrent)
    {
        if (includeCurrent)
            identifiers.Add(lineage.CurrentIdentifier);

        foreach (var identifier in lineage.HistoricalIdentifiers)
        {
            identifiers.Add(identifier);
            // Owners are recorded only for historical identifiers, since only those are forgotten
            // after removal.
            if (!ownersByIdentifier.TryGetValue(identifier, out var owners))
                ownersByIdentifier[identifier] = owners = new HashSet<ComponentCapture>();
            owners.Add(lineage.Owner);
        }
    }
}
