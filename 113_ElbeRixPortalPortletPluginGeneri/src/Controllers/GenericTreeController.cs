/*
 * Exposes a POST endpoint that returns one level of tree nodes. It copies the current portal
 * session onto the incoming request model, hands that model to the tree service, and returns the
 * service's node list unchanged.
 */
using ElbeRix.Portal.PortletPlugin.Filters;
using ElbeRix.Portal.PortletPlugin.GenericTree.Model;
using ElbeRix.Portal.PortletPlugin.GenericTree.Services;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Web.Http;

namespace ElbeRix.Portal.PortletPlugin.GenericTree.Controllers
{
    [PortalSessionActionFilter]
    public class GenericTreeController : BaseApiController
    {
        readonly GenericTreeService _genericTreeService;
        public GenericTreeController(GenericTreeService genericTreeService)
        {
            if (genericTreeService == null)
                throw new ArgumentNullException("genericTreeService");

            _genericTreeService = genericTreeService;
        }
        public IEnumerable<NodeViewModel> Post(GenericTreeViewModel genericTreeViewModel)
        {
            // The model's Session property is internal, so the server fills it here before the
            // service uses the model.
            genericTreeViewModel.Session = Session;
            return _genericTreeService.GetNodes(genericTreeViewModel);
        }
    }
}
