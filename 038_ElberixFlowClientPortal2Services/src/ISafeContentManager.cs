/*
 * Declares one operation that processes a PortletContainerDto in place and returns nothing.
 */
namespace Elberix.Flow.Client.Portal2.Services;

using Dto.PortletContainer;

public interface ISafeContentManager
{
  void MakeSafeContent(PortletContainerDto portletContainer);
}
