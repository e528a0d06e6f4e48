/*
 * Takes posted push events, fills each one in with the matching portlet's id and type and a
 * timestamp, and stores it in the shared helper that polling devices read from. Post handles the
 * models in list order, so if a lookup throws partway through, the events before it stay stored
 * and the rest are skipped. The request object is returned with its models changed in place.
 */
using ElbeRix.Portal.DAL.Repositories;

namespace ElbeRix.Portal.Web.Services
{
    using System;
    using System.Linq;
    using Requests;

    using NServiceKit.ServiceInterface;
    using ElbeRix.Flow.Communication.DC.Portal.PushNotifications;
    using ElbeRix.Portal.DAL.Entities.Portal;

    public class PushEventStackService : Service
    {
        private readonly PortalUnitOfWork _portalUnitOfWork;

        private readonly PushEventStackServiceHelper _pushEventModelList;

        public PushEventStackService(PortalUnitOfWork portalUnitOfWork, PushEventStackServiceHelper pushEventModelList)
        {
            _portalUnitOfWork = portalUnitOfWork;
            _pushEventModelList = pushEventModelList;
        }

        public object Post(PushEventRequest pushEventRequest)
        {

            if (pushEventRequest.PushEventModels.Any())
            {
                pushEventRequest.PushEventModels.ForEach(pem =>
                    {
                        Portlet portletObject;
                        try
                        {
                            // If FindBy throws, the exception is replaced by one that names the
                            // portlet's internal name, and the original exception is dropped.
                            portletObject = _portalUnitOfWork.PortletRepository.FindBy(p => p.InternalName == pem.PortletInternalName);
                        }
                        catch
                        {
                            throw new Exception("Portlet " + pem.PortletInternalName + " does not exists!");
                        }
                        // This timestamp is what the helper's expiry window compares against, so a
                        // stored event's lifetime counts from the moment it is posted here.
                        pem.Timestamp = DateTime.Now;
                        pem.PortletId = portletObject.Id;
                        pem.PortletType = portletObject.PortletType;
                        _pushEventModelList.SetPushEventModel(pem);
                    });
                    return pushEventRequest;
            }

            return pushEventRequest;
        }
    }
}
