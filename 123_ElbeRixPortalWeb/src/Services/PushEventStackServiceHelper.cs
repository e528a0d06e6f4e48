/*
 * Keeps an in-memory list of push events shared by the posting and polling services, with every
 * read and write of the list under one lock. Each poll first drops events older than twice the
 * polling interval, then returns the events the calling device has not yet read. It marks each
 * returned event by adding a Reader for that device, so a device gets a given event only once
 * while the event stays in the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Communication.DC.Portal.PushNotifications;
using ElbeRix.Portal.Web.Misc;
using ElbeRix.Portal.Web.Requests;

namespace ElbeRix.Portal.Web.Services
{
    public class PushEventStackServiceHelper
    {
        private readonly object _lockObj = new object();
        private List<PushEventModel> _pushEventModelsList;

        public PushEventStackServiceHelper()
        {
            _pushEventModelsList = new List<PushEventModel>();
        }

        public List<PushEventModel> GetPushEventModels(string deviceId, int interval)
        {
            List<PushEventModel> toReturn = new List<PushEventModel>();
            lock (_lockObj)
            {
                // Example: with interval 5, only events stamped within the last 10 seconds are
                // kept, and older ones are dropped for every device.
                _pushEventModelsList = _pushEventModelsList.Where(pe => pe.Timestamp >= DateTime.Now.AddSeconds(-1 * interval * 2)).ToList();
                _pushEventModelsList.ForEach(pe =>
                {
                    var readers = pe.Readers;
                    // An event goes into the result only when the device has no Reader on it yet,
                    // and the Reader is added in the same pass.
                    if (!readers.Any(r => r.DeviceId == deviceId))
                    {
                        readers.Add(new Reader { DeviceId = deviceId });
                        toReturn.Add(pe);
                    }
                });
            }
            return toReturn;
        }

        public object SetPushEventModel(PushEventModel PushEventModel)
        {
            lock (_lockObj)
            {
               _pushEventModelsList.Add(PushEventModel); 
            }

            return _pushEventModelsList;
        }
    }
}
