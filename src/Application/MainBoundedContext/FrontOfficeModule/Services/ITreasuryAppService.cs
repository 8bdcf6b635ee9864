/*
 * Declares the single treasury lookup by id, which TreasuryAppService implements with the
 * ServiceHeader passed through to its repository.
 */
using System;
using Application.MainBoundedContext.DTO.FrontOfficeModule;
using Infrastructure.Crosscutting.Framework.Utils;

namespace Application.MainBoundedContext.FrontOfficeModule.Services
{
    public interface ITreasuryAppService
    {
        TreasuryDTO FindTreasury(Guid treasuryId, ServiceHeader serviceHeader);
    }
}
