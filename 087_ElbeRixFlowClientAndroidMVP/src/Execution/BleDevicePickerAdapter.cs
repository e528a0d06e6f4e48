/*
 * Keeps the device list behind a recycler that picks a Bluetooth LE device: each row shows the
 * device's name and RSSI, and tapping a row passes that device to the callback given at
 * construction. Add, Update and Clear change the backing list and then report the affected range
 * to the base adapter through NotifyItemRangeReplaced.
 */
using Android.Views;
using AndroidX.RecyclerView.Widget;
using ElbeRix.Flow.Client.Android.MVP.Shared.Listeners;
using ElbeRix.Flow.Client.Android.MVP.Shared.Util;
using ElbeRix.Flow.Client.Android.MVP.Shared.Util.Recycler;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.Presenter.Shared.Bluetooth;
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Client.Android.MVP.Execution
{
   public class BleDevicePickerAdapter : RecyclerViewAdapter
   {
      private readonly Action<BleDevice> _connect;
      private readonly List<BleDevice> _devices = new();
      public override int ItemCount => _devices.Count;

      public BleDevicePickerAdapter(Action<BleDevice> connect) => _connect = connect;

      public override void Bind(RecyclerView.ViewHolder viewHolder, int position)
      {
         var holder = (DisposalBagRecyclerViewHolder)viewHolder;
         holder.TextView(Resource.Id.deviceName).Text = _devices[position].Name;

         // The click handler reads the list at the bound position when the row is tapped, not when
         // it is bound.
         holder.ItemView.SetOnClickListener(new ActionClickListener(
            () => _connect(_devices[position])));

         holder.TextView(Resource.Id.deviceRssi).Text = _devices[position].Rssi.ToString();
      }

      public override RecyclerView.ViewHolder Create(View itemView, int resourceId) 
         => new DisposalBagRecyclerViewHolder(itemView);

      public override int ResourceIdForPosition(int position) => Resource.Layout.Item_BLE_Device;

      public void Add(BleDevice device)
      {
         UpdateRange updateRange = _devices.AddAndGetRange(device);
         NotifyItemRangeReplaced(updateRange.Index, updateRange.OldCount, updateRange.NewCount);
      }

      public void Update(BleDevice device)
      {
         // The match relies on IndexOf, so whether a device counts as already listed depends on
         // how BleDevice compares for equality; a device with no match is added instead.
         int index = _devices.IndexOf(device);

         if (index >= 0)
         {
            _devices[index] = device;
            NotifyItemRangeReplaced(index, 1, 1);
         }
         else Add(device);
      }

      public void Clear()
      {
         // The range is captured before clearing because ItemCount reads the list's count. With 5
         // devices this reports (0, 5, 0); taken after Clear, it would report no rows removed.
         UpdateRange updateRange = new(0, ItemCount, 0);
         _devices.Clear();
         NotifyItemRangeReplaced(updateRange.Index, updateRange.OldCount, updateRange.NewCount);
      }
   }
}
