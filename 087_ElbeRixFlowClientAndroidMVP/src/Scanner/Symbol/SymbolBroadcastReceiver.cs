/*
 * Receives scan broadcasts and passes their data string to the scanner, ignoring intents with any
 * other action. Missing data or source extras count as empty strings. When the source is rfid, the
 * payload is split into lines and each line is passed separately.
 */
using System;
using Android.Content;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Android.MVP.Scanner.Symbol
{
    [BroadcastReceiver(Enabled = true)]
    class SymbolBroadcastReceiver : BroadcastReceiver
    {
        private readonly SymbolScanner _scanner;

        /// <summary>
        /// This constructor lets Android create the receiver declared by the attribute. Only
        /// instances built with a scanner can forward scans.
        /// </summary>
        public SymbolBroadcastReceiver()
        {

        }

        public SymbolBroadcastReceiver(SymbolScanner scanner)
        {
            _scanner = scanner;
        }

        public override void OnReceive(Context context, Intent intent)
        {
            string action = intent.Action;

            if (!action.Equals(context.Resources.GetString(Resource.String.symbol_scanner_action_filter))) return;

            var bundle = intent.Extras;
            var data = bundle.GetString(context.Resources.GetString(Resource.String.datawedge_intent_key_data)) ?? string.Empty;
            var source = bundle.GetString(context.Resources.GetString(Resource.String.datawedge_intent_key_source)) ?? string.Empty;
            if (source.Equals("rfid", StringComparison.OrdinalIgnoreCase))
            {
                // For example, data "A\nB" produces two OnScanned calls, one with "A" and one with
                // "B".
                data.Split("\n").ForEach(rs => _scanner.OnScanned(rs));
            }
            else
            {
                _scanner.OnScanned(data);
            }

        }
    }
}
