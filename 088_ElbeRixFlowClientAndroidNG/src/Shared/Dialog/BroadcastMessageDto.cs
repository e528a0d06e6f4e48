using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Android.NG.Shared.Dialog
{
    /// <summary>
    /// A message and its detail text as a broadcast carries them; as one string the two are joined
    /// by a line feed.
    /// </summary>
    public class BroadcastMessageDto
    {
        public BroadcastMessageDto(string message, string detail)
        {
            Message = message ?? string.Empty;
            Detail = detail ?? string.Empty;
        }

        public BroadcastMessageDto(string message, IMaybe<string> detail) : this(message, detail.Otherwise(string.Empty))
        {
        }

        public string Message { get; }

        public string Detail { get; }

        public static BroadcastMessageDto FromString(string text, string fallbackDetail)
        {
            var parts = (text ?? string.Empty).Split('\n', 2);
            return new BroadcastMessageDto(parts[0], parts.Length > 1 ? parts[1] : fallbackDetail);
        }

        public override string ToString() => Message + "\n" + Detail;
    }
}
