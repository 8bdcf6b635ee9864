/*
 * Declares the single teller lookup by id, which TellerAppService implements with the
 * ServiceHeader passed through to its repository.
 */
using System;
using Application.MainBoundedContext.DTO.FrontOfficeModule;
using Infrastructure.Crosscutting.Framework.Utils;

namespace Application.MainBoundedContext.FrontOfficeModule.Services
{
    public interface ITellerAppService
    {
        TellerDTO FindTeller(Guid tellerId, ServiceHeader serviceHeader);
    }
}
