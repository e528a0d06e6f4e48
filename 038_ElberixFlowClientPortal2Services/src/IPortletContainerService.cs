/*
 * Declares operations on portlet containers: fetching, updating, positioning and deleting them,
 * and attaching, aligning, copying or resizing their portlets. AttachClipboard is the only member
 * that takes a navigation item id and a session context, and it returns an int.
 * CopyPortletsToContainer returns the resulting container.
 */
namespace Elberix.Flow.Client.Portal2.Services;

using AutoMapper;
using Elberix.Flow.Client.Portal2.DAL;
using Elberix.Flow.Client.Portal2.DAL.Entities;
using Elberix.Flow.Client.Portal2.DAL.Enums;
using Elberix.Flow.Client.Portal2.Dto.PortletContainer;
using Elberix.Flow.Client.Portal2.Misc;
using Elberix.Flow.Client.Portal2.Server.Communication.Authentication;
using System.Collections.Generic;

public interface IPortletContainerService
{
  PortletContainerDto Get(int id);

  void Delete(int id);

  void Update(PortletContainerDto dto);

  void UpdatePosition(PortletContainerDto dto);

  void ResizeAttachedPortlets(ResizeAttachedPortletsDto resizeAttachedPortletsDto);

  void AttachPortlets(List<int> portletIds, int targetPortletContainerId);
  int AttachClipboard(List<int> portletIds, PortletContainerDto portletContainer, int navigationItemId, ISessionContext sessionContext);
  void AlignPortletsInContainer(int portletContainerId);

  PortletContainerDto CopyPortletsToContainer(List<int> originalPortletIds, CopiedPortletContainerDto portletContainer);
}
