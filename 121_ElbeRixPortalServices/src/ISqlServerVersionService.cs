/*
 * Contract exposing the current version and whether the portal is up to date.
 */
using System;

namespace ElbeRix.Portal.Services
{
    public interface ISqlServerVersionService
    {
        Version CurrentVersion { get; }
        bool IsPortalUpToDate();
    }
}
