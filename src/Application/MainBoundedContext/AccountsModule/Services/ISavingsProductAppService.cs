/*
 * Declares savings product lookups by Guid together with a branch Guid (cached or not), a lookup
 * by int code, and a default product. LoanProductAppService calls both Guid lookups with
 * Guid.Empty as the branch.
 */
using System;
using Application.MainBoundedContext.DTO.AccountsModule;
using Infrastructure.Crosscutting.Framework.Utils;

namespace Application.MainBoundedContext.AccountsModule.Services
{
    public interface ISavingsProductAppService
    {
        SavingsProductDTO FindSavingsProduct(Guid savingsProductId, Guid branchId, ServiceHeader serviceHeader);

        SavingsProductDTO FindCachedSavingsProduct(Guid savingsProductId, Guid branchId, ServiceHeader serviceHeader);

        SavingsProductDTO FindSavingsProduct(int savingsProductCode, ServiceHeader serviceHeader);

        SavingsProductDTO FindDefaultSavingsProduct(ServiceHeader serviceHeader);
    }
}
