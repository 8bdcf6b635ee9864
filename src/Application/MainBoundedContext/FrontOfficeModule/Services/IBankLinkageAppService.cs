/*
 * Declares the single bank linkage lookup by id, which BankLinkageAppService implements with the
 * ServiceHeader passed through to its repository.
 */
using System;
using Application.MainBoundedContext.DTO.FrontOfficeModule;
using Infrastructure.Crosscutting.Framework.Utils;

namespace Application.MainBoundedContext.FrontOfficeModule.Services
{
    public interface IBankLinkageAppService
    {
        BankLinkageDTO FindBankLinkage(Guid bankLinkageId, ServiceHeader serviceHeader);
    }
}
