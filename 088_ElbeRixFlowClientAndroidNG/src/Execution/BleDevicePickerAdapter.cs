/*
 * Backs the BLE device picker's recycler list with an in-memory list of BleDevice and reports each
 * change to the base adapter as a replaced row range. Add, Update and Clear keep the list and the
 * notifications in step. Each row shows the device name and signal strength and passes the device
 * to the connect callback when tapped.
 */
using Android.Content;
using Android.Content.Res;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using ElbeRix.Flow.Client.Android.NG.Shared.Listeners;
using ElbeRix.Flow.Client.Android.NG.Shared.Util;
using ElbeRix.Flow.Client.Android.NG.Shared.Util.Recycler;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.Presenter.Shared.Bluetooth;
using System;
using System.Collections.Generic;

using static ElbeRix.Flow.Client.Android.NG.Shared.Util.ViewFinderExtensions;

namespace ElbeRix.Flow.Client.Android.NG.Execution {
    public class BleDevicePickerAdapter : RecyclerViewAdapter {

        public override int ItemCount => _devices.Count;
        private readonly List<BleDevice> _devices = new List<BleDevice>();
        private readonly Action<BleDevice> _connect;
        
        public BleDevicePickerAdapter(Action<BleDevice> connect) {
            _connect = connect;

        }

        public override void Bind(RecyclerView.ViewHolder viewHolder, int position) {
            var holder = (DisposalBagRecyclerViewHolder) viewHolder;
            holder.TextView(Resource.Id.row_device_picker_device_name).Text = _devices[position].Name;
            // Each bind installs a new listener on the row, which replaces the previous one. It
            // reads the device at click time using the position it was bound with.
            holder.ItemView.SetOnClickListener(new ActionClickListener(()=> {
                _connect(_devices[position]);
            }));
            holder.TextView(Resource.Id.row_device_picker_device_rssi_value).Text = _devices[position].Rssi.ToString();

        }


        public override RecyclerView.ViewHolder Create(global::Android.Views.View itemView, int resourceId)  => new DisposalBagRecyclerViewHolder(itemView);

        public override int ResourceIdForPosition(int position) => Resource.Layout.row_device_picker;


        public void Add(BleDevice device) {
            // The returned range tells the base adapter where the insert landed and how many rows
            // it covers before and after.
            var range = _devices.AddAndGetRange(device);
            NotifyItemRangeReplaced(range.Index, range.OldCount, range.NewCount);
        }

        public void Update(BleDevice device) {
            // IndexOf matches on BleDevice equality, so a fresh reading of a known device replaces
            // its row in place. An unknown device is appended through Add.
            var index = _devices.IndexOf(device);
            if (index >= 0) {
                _devices[index] = device;
                NotifyItemRangeReplaced(index, 1, 1);
            } else {
                this.Add(device);
            }
        }

        public void Clear() {
            // The range is captured before clearing, because ItemCount drops to 0 afterwards; with
            // 5 rows it is (0, 5, 0).
            var range = new UpdateRange(0, this.ItemCount, 0);
            _devices.Clear();
            NotifyItemRangeReplaced(range.Index, range.OldCount, range.NewCount);
        }


    }
}
