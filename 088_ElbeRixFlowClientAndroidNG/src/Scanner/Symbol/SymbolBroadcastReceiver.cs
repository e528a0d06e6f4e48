/*
 * Receives DataWedge scan broadcasts. It matches the action and reads the scan data and label type
 * from the intent extras, using keys taken from string resources, then passes the values to the
 * SymbolScanner it was built with.
 */
using Android.App;
using Android.Content;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Android.NG.Scanner.Symbol;

[BroadcastReceiverAttribute(Enabled = true, Exported = true)]
internal class SymbolBroadcastReceiver : BroadcastReceiver
{
    private readonly SymbolScanner _scanner;

    public SymbolBroadcastReceiver()
    {
    }

    public SymbolBroadcastReceiver(SymbolScanner scanner)
    {
        _scanner = scanner;
    }

    public override void OnReceive(Context? context, Intent? intent)
    {
        if (intent != null && intent.Action != null && intent.Action.Equals(context!.Resources!.GetString(Resource.String.datawedge_intent_action)))
        {
            var extras = intent.Extras;
            var scan = extras!.GetString(context.Resources!.GetString(Resource.String.datawedge_intent_key_data)) ?? string.Empty;
            var type = extras.GetString(context.Resources.GetString(Resource.String.datawedge_intent_key_label_type)) ?? string.Empty;
            // For an rfid label type, the data is split on newlines and each piece is passed
            // separately. For example, "A\nB" gives two calls, "A" then "B"; a trailing newline
            // also passes an empty piece.
            if (type.Equals("rfid", StringComparison.OrdinalIgnoreCase))
            {
                scan.Split("\n").ForEach(rs => _scanner.OnScanned(rs));
            }
            else
            {
                _scanner.OnScanned(scan);
            }
        }
    }
}
