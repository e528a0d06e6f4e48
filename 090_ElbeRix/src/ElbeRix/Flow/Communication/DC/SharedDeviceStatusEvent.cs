/*
 * Flattened device status event built from a shared device, with its status and type turned into
 * text.
 */
using ElbeRix.Flow.Communication.DC.Administration;
using System;

namespace ElbeRix.Flow.Communication.DC
{
	public class SharedDeviceStatusEvent
	{
		public string Type { get; set; }
		public string Status { get; set; }
		public bool IsNew { get; set; }
		public string Name { get; set; }
		public string DeviceId { get; set; }
		public string LastUser { get; set; }
		public DateTime LastLogin { get; set; }
		
		/// <summary>
		/// Copies the device fields and stores Status and Type as their ToString text; a null
		/// sharedDevice throws NullReferenceException when its fields are read.
		/// </summary>
		public static SharedDeviceStatusEvent FromSharedDevice(SharedDevice sharedDevice, bool isNew)
		{
			return new SharedDeviceStatusEvent
			{
				IsNew = isNew,
				DeviceId = sharedDevice.DeviceId,
				LastLogin = sharedDevice.LastLogin,
				LastUser = sharedDevice.LastUser,
				Name = sharedDevice.Name,
				Status = sharedDevice.Status.ToString(),
				Type = sharedDevice.Type.ToString()
			};
		}
	}
}
