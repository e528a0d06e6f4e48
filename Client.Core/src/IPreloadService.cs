using Client.Glossary;
using ElbeRix.Framework.Util;

namespace Client.Core;

/// <summary>The data apps preload for offline use: when it expires, and which resources changed or were deleted.</summary>
public interface IPreloadService
{
    event EventHandler<(PreloadReference PreloadReference, bool IsDeleted)> OnPreloadReferenceChanged;
    Task<IMaybe<DateTimeOffset>> GetNextExpirationTime();
    Task<bool> HasAnyPreloadResourceExpired();
}
