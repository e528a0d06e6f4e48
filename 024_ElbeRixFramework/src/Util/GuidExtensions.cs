using System;

namespace ElbeRix.Framework.Util
{
  public static class GuidExtensions
  {
    #region Constants

    public const string SHORT_GUID_UNDERSCORE = "_";
    public const string SHORT_GUID_DASH = "-";

    #endregion

    #region Static methods

    /// <summary>
    /// Computes the short guid string for this guid.
    /// </summary>
    /// <param name="guid">The guid to compute the short guid string for.</param>
    /// <returns>the resulting short guid string of this guid.</returns>
    public static string ToShortGuid(this Guid guid)
    {
      // The 16 bytes always encode to 24 Base64 characters ending in "==", so the first 22 keep
      // all the data. '/' and '+' are swapped out so the text holds neither. The bytes come in
      // ToByteArray order, so this text does not follow the order of the usual hyphenated form.
      return Convert.ToBase64String(guid.ToByteArray()).Replace("/", SHORT_GUID_UNDERSCORE)
                    .Replace("+", SHORT_GUID_DASH)
                    .Substring(0, 22);
    }

    /// <summary>
    /// The plain hyphenated form by which servers name an identity in addresses.
    /// </summary>
    public static string ToIdentityString(this Guid guid)
    {
      return guid.ToString("D");
    }

    /// <summary>
    /// Combines two Guids into a single one.
    /// </summary>
    /// <param name="guid1">The first guid.</param>
    /// <param name="guid2">The second guid.</param>
    /// <returns>a new Guid that contains the XOR combination of the two arguments.</returns>
    public static Guid CombineWith(this Guid guid1, Guid guid2)
    {
      byte[] bytes1 = guid1.ToByteArray();
      byte[] bytes2 = guid2.ToByteArray();
      byte[] resultBytes = new byte[bytes1.Length];
      for (int i = 0; i < bytes1.Length; i++)
      {
        // XOR is symmetric, so a.CombineWith(b) equals b.CombineWith(a). A guid combined with
        // itself gives Guid.Empty, and combining with Guid.Empty returns the other guid unchanged.
        resultBytes[i] = (byte)(bytes1[i] ^ bytes2[i]);
      }

      return new Guid(resultBytes);
    }

    public static bool IsEmpty(this Guid guid)
    {
      return guid == Guid.Empty;
    }

    public static Guid IfEmpty(this Guid guid, Guid other)
    {
      return guid.IsEmpty() ? other : guid;
    }

    /// <summary>
    /// Creates a short string, containing the first five characters of the short guid of a guid.
    /// </summary>
    /// <param name="guid">The guid to create a clipped version of the short guid for.</param>
    /// <returns>The resulting clipped version.</returns>
    public static string ToClippedShortGuid(this Guid guid)
    {
      // Five characters carry only 30 bits, so different guids can share a clipped form.
      return guid.ToShortGuid().Substring(0, 5);
    }

    /// <summary>
    /// Parses a short guid string, or a regular 36 character guid string, into a guid.
    /// </summary>
    /// <param name="value">The string to parse.</param>
    /// <returns>the parsed guid.</returns>
    public static Guid ParseShortGuid(this string value)
    {
      // Only the 36-character hyphenated format is treated as a regular guid. A null value throws
      // NullReferenceException here.
      if (value.Length == 36)
      {
        return Guid.Parse(value);
      }

      value = value.Replace(SHORT_GUID_UNDERSCORE, "/")
                   .Replace(SHORT_GUID_DASH, "+");
      // Appending "==" restores the padding, so 22 characters give 24, which decode to 16 bytes.
      // Any other length throws.
      return new Guid(Convert.FromBase64String(value + "=="));
    }

    /// <summary>
    /// Tries to parse a short guid string into a guid.
    /// </summary>
    /// <param name="value">The string to parse.</param>
    /// <param name="guid">The parsed guid, or Guid.Empty if parsing failed.</param>
    /// <returns>true if parsing succeeded and the result is not empty; otherwise false.</returns>
    public static bool TryParseShortGuid(this string value, out Guid guid)
    {
      try
      {
        guid = value.ParseShortGuid();
        // A string that parses to Guid.Empty still returns false.
        return guid != Guid.Empty;
      }
      catch
      {
        guid = Guid.Empty;
        return false;
      }
    }

    #endregion
  }
}
