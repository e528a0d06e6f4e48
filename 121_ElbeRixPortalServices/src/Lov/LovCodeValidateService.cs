/*
 * Checks whether any Lov entry already uses a given code, lowering both sides so the match ignores
 * case; for example "ABC" matches an existing "abc".
 */
using System;
using System.Linq;
using ElbeRix.Portal.DAL.Repositories;

namespace ElbeRix.Portal.Services.Lov
{
  public class LovCodeValidateService : ILovCodeValidateService
  {
    private readonly PortalUnitOfWork _portalUnitOfWork;
    
    public LovCodeValidateService(PortalUnitOfWork portalUnitOfWork)
    {
      if (portalUnitOfWork == null)
        throw new ArgumentNullException("portalUnitOfWork");

      _portalUnitOfWork = portalUnitOfWork;
    }

    public bool Exists(string code)
    {
      return _portalUnitOfWork.LovRepository.Get().Count(x => x.Code.ToLower() == code.ToLower()) > 0;
    }
  }
}
