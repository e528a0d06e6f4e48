/*
 * Converts Bluetooth bond-state-changed intents into BluetoothBondStateChangedEventArgs and passes
 * them to the callback set through SetOnBondStateChangedCallback. An intent is dropped when no
 * callback is set or its action differs. Previous state, new state and device are parsed
 * independently, and each becomes null when missing or invalid, so a partial intent still reaches
 * the callback.
 */
#nullable enable
using System.Diagnostics.CodeAnalysis;
using Android.Bluetooth;
using Android.Content;
using Android.OS;
using ElbeRix.Flow.Client.Android.NG.Shared.Util;

namespace ElbeRix.Flow.Client.Android.NG.Shared.Bluetooth;

public class BluetoothBondBroadcastReceiver : BroadcastReceiver
{
    public Action<BluetoothBondStateChangedEventArgs>? OnBondStateChanged { get; private set; }

    public override void OnReceive(Context? context, Intent? intent)
    {
        if (OnBondStateChanged == null)
        {
            return;
        }

        // If intent is null, intent?.Action is null, which never equals the action constant, so
        // intent is non-null past this check.
        if (BluetoothDevice.ActionBondStateChanged != intent?.Action || string.IsNullOrWhiteSpace(intent.Action))
        {
            return;
        }

        Bond? oldState = intent.TryParseIntExtra(BluetoothDevice.ExtraPreviousBondState, out var oldStateValue) && TryParseState(oldStateValue, out var parsedOldState) ? parsedOldState : null;
        Bond? newState = intent.TryParseIntExtra(BluetoothDevice.ExtraBondState, out var newStateValue) && TryParseState(newStateValue, out var parsedNewState) ? parsedNewState : null;
        var device = TryGetDevice(intent, out var deviceValue) ? deviceValue : null;

        OnBondStateChanged(new BluetoothBondStateChangedEventArgs(oldState, newState, device));
    }

    public void SetOnBondStateChangedCallback(Action<BluetoothBondStateChangedEventArgs>? action)
    {
        OnBondStateChanged = action;
    }

    private static bool TryParseState(int? state, [NotNullWhen(true)] out Bond? bondState)
    {
        if (state == null)
        {
            bondState = null;
            return false;
        }

        // Enum.IsDefined rejects integers that are not Bond members, so an unknown value yields
        // false and a null state.
        var isStateValid = Enum.IsDefined(typeof(Bond), state);
        bondState = isStateValid ? (Bond)state : null;
        return isStateValid;
    }

    private static bool TryGetDevice(Intent? intent, [NotNullWhen(true)] out BluetoothDevice? device)
    {
        // From API level 33 the typed GetParcelableExtra overload is used; older versions use the
        // untyped one and cast the result.
        device = OperatingSystem.IsAndroidVersionAtLeast(33)
            ? intent?.GetParcelableExtra(BluetoothDevice.ExtraDevice, Java.Lang.Class.FromType(typeof(BluetoothDevice))) as BluetoothDevice
            : intent?.GetParcelableExtra(BluetoothDevice.ExtraDevice) as BluetoothDevice;
        return device != null;
    }

}
