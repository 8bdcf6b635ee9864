/*
 * Contract for chart-of-account reads. It lists accounts by an int account code, resolves one
 * general ledger account by Guid, and maps a system general ledger account code to its mapping
 * summary.
 */
using System;
using System.Collections.Generic;
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.AccountsModule;
using Infrastructure.Crosscutting.Framework.Utils;

namespace Application.MainBoundedContext.AccountsModule.Services
{
    public interface IChartOfAccountAppService
    {
        List<ChartOfAccountDTO> FindChartOfAccounts(int accountCode, ServiceHeader serviceHeader);

        GeneralLedgerAccount FindGeneralLedgerAccount(Guid chartOfAccountId, ServiceHeader serviceHeader);

        /// <summary>
        /// Takes the same inputs and returns the same type as the next method; the name marks this
        /// one as the cached variant.
        /// </summary>
        SystemGeneralLedgerAccountMappingSummaryDTO GetCachedSystemGeneralLedgerAccountMappingForSystemGeneralLedgerAccountCode(int systemGeneralLedgerAccountCode, ServiceHeader serviceHeader);

        SystemGeneralLedgerAccountMappingSummaryDTO GetSystemGeneralLedgerAccountMappingForSystemGeneralLedgerAccountCode(int systemGeneralLedgerAccountCode, ServiceHeader serviceHeader);
    }
}
