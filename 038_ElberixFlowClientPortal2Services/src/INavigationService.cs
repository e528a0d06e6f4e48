/*
 * Declares a single operation that configures navigation from a NavigationDto; it returns nothing,
 * so its effects show only in the state it changes.
 */
namespace Elberix.Flow.Client.Portal2.Services;

using AutoMapper;
using Microsoft.Extensions.Caching.Distributed;
using Elberix.Flow.Client.Portal2.Dto;
using Elberix.Flow.Client.Portal2.Misc;
using Elberix.Flow.Client.Portal2.Server.Communication.Authentication;
using DAL.Entities;
using Newtonsoft.Json;

public interface INavigationService
{
  void ConfigureNavigation(NavigationDto navigationDto);
}
