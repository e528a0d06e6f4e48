/*
 * Builds a version file name from a GUID: its 16 bytes are Base64-encoded, made URL-safe, and
 * suffixed with ".fso".
 */
using System;

namespace ElbeRix.Flow.Communication.DC.Extensions
{
  public static class GuidExtensions
  {
    public static string FlowServerObjectVersionFileName(this Guid flowServerObjectVersionId)
    {
      return ToShortGuid(flowServerObjectVersionId) + ".fso";
    }

    private static string ToShortGuid(Guid guid)
    {
      // 16 bytes encode to 24 Base64 characters ending in "=="; taking 22 drops that padding.
      return Convert.ToBase64String(guid.ToByteArray()).Replace("/", "_").Replace("+", "-")
        .Substring(0, 22);
    }
  }
}
