/*
 * Declares generic storage operations for entities nested under parents, including listing a
 * parent's children with an optional role list and an existence check.
 */
namespace Elberix.Flow.Client.Portal2.Services
{
  using System.Collections.Generic;
  using AutoMapper;
  using Elberix.Flow.Client.Portal2.Dto;

  public interface IHierarchicalEntityService<T>
  {
    T Add(T dto, int? parentId = null);

    void Update(T dto);

    void Delete(int id);

    List<T> GetMany(int parentId, List<string> roles = null);

    bool Exists(int? id, string uniqueIdentifier = null);

    T Get(int id);
  }
}
