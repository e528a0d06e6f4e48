namespace ElbeRix.Flow.Client.Presenter.Values
{
  using System;
  using System.Text.RegularExpressions;

  /// <summary>
  ///   Validated web url for the Flow server.
  /// </summary>
  public class FlowServerAddress : IEquatable<FlowServerAddress>
  {
    private static readonly Regex ProtocolMatcher = new Regex(@"^[a-zA-Z]+:\/\/");

    public FlowServerAddress(string address)
    {
      if ( address == null )
        throw new ArgumentNullException(nameof(address));

      address = AddProtocol(address);
      if ( !IsValid(address) )
        throw new ArgumentException("The given address is not a correct HTTP/HTTPS URL.");

      this.Address = address;
    }

    /// <summary>
    /// Input without a scheme also passes, because it is checked after the same http prefixing.
    /// Other schemes such as ftp fail.
    /// </summary>
    public static bool IsValid(string candidate)
    {
      if ( string.IsNullOrEmpty(candidate) )
        return false;

      if ( !Uri.TryCreate(AddProtocol(candidate), UriKind.Absolute, out var uri) )
        return false;

      return uri.Scheme == "http" || uri.Scheme == "https";
    }

    private static string AddProtocol(string candidate)
    {
      if ( string.IsNullOrEmpty(candidate) )
        return string.Empty;

      var actual = candidate.Trim();

      // Any letters followed by "://" count as a scheme and are kept, then rejected unless the
      // scheme is http or https.
      if ( !ProtocolMatcher.IsMatch(actual) )
        actual = $"http://{actual}";

      return actual;
    }

    public string Address { get; }

    public override string ToString()
    {
      return this.Address;
    }

    public override bool Equals(object obj)
    {
      // Compares the stored, prefixed strings case-insensitively.
      return obj is FlowServerAddress address && address.Address.Equals(this.Address, StringComparison.OrdinalIgnoreCase);
    }

    public bool Equals(FlowServerAddress other)
    {
      return (object)other != null && other.Address.Equals(this.Address, StringComparison.OrdinalIgnoreCase);
    }

    public static bool operator ==(FlowServerAddress lhs, FlowServerAddress rhs)
    {
      // If both are null, or both are same instance, return true.
      if ( ReferenceEquals(lhs, rhs) )
      {
        return true;
      }

      // If one is null, but not both, return false.
      if ( ( (object)lhs == null ) || ( (object)rhs == null ) )
      {
        return false;
      }

      return lhs.Equals(rhs);
    }

    public static bool operator !=(FlowServerAddress lhs, FlowServerAddress rhs)
    {
      return !( lhs == rhs );
    }

    public override int GetHashCode()
    {
      return StringComparer.OrdinalIgnoreCase.GetHashCode(this.Address);
    }

    public static implicit operator string(FlowServerAddress address)
    {
      return address.Address;
    }
  }
}
