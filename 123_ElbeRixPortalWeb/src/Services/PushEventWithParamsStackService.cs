/*
 * Lets a device poll for push events. The polling interval comes from configuration and is passed
 * with the device id to the shared helper, which returns only the events this device has not yet
 * seen.
 */
using System.Collections.Generic;
using ElbeRix.Flow.Communication.DC.Portal.PushNotifications;
using ElbeRix.Portal.Web.Misc;
using ElbeRix.Portal.Web.Requests;
using NServiceKit.ServiceInterface;

namespace ElbeRix.Portal.Web.Services
{
    public class PushEventWithParamsStackService : Service
    {
        private readonly PushEventStackServiceHelper _pushEventModelList;

        public PushEventWithParamsStackService(PushEventStackServiceHelper pushEventModelList)
        {
            _pushEventModelList = pushEventModelList;
        }

        public List<PushEventModel> Post(PushEventWithParamsRequest pushEventWithParamsRequest)
        {
            // int.Parse throws if the setting is not an integer. The number is read as seconds,
            // and the helper also uses it to keep events for twice that long.
            int interval = int.Parse(WebConfiguration.PushEventTimeInterval);
            return _pushEventModelList.GetPushEventModels(pushEventWithParamsRequest.DeviceId, interval);
        }
    }
}
