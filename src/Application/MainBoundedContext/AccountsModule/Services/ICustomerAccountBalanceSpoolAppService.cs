/*
 * Declares the application-service contract for customer account balance spools, their entries and
 * each entry's constituents. Lookups of single records are keyed by Guid, and lists come back
 * paged inside PageCollectionInfo. SpoolCustomerAccountBalances takes a spool DTO together with
 * lists of savings and investment products. Entries can be posted or un-posted by their id alone.
 * Every method takes a ServiceHeader as its last argument.
 */
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.AccountsModule;
using Infrastructure.Crosscutting.Framework.Utils;
using System;
using System.Collections.Generic;


namespace Application.MainBoundedContext.AccountsModule.Services
{
    public interface ICustomerAccountBalanceSpoolAppService
    {
        #region Customer Account Balance Spools

        CustomerAccountBalanceSpoolDTO AddNewCustomerAccountBalanceSpool(CustomerAccountBalanceSpoolDTO customerAccountBalanceSpoolDTO, ServiceHeader serviceHeader);

        /// <summary>
        /// Takes the parent spool DTO alongside the entry list and reports the outcome as a bool
        /// rather than returning the stored entries.
        /// </summary>
        bool UpdateCustomerAccountBalanceSpoolEntries(CustomerAccountBalanceSpoolDTO customerAccountBalanceSpoolDTO, List<CustomerAccountBalanceSpoolEntryDTO> customerAccountBalanceSpoolEntries, ServiceHeader serviceHeader);

        /// <summary>
        /// Narrows spools by a date range plus free text, then pageIndex and pageSize pick the
        /// slice returned.
        /// </summary>
        PageCollectionInfo<CustomerAccountBalanceSpoolDTO> FindCustomerAccountBalanceSpools(DateTime startDate, DateTime endDate, string text, int pageIndex, int pageSize, ServiceHeader serviceHeader);

        CustomerAccountBalanceSpoolEntryDTO FindCustomerAccountBalanceSpoolEntry(Guid customerAccountBalanceSpoolEntryId, ServiceHeader serviceHeader);

        /// <summary>
        /// Takes the same entry id as FindCustomerAccountBalanceSpoolEntry but returns the summary
        /// DTO shape.
        /// </summary>
        CustomerAccountBalanceSpoolEntrySummaryDTO FindCustomerAccountBalanceSpoolEntrySummary(Guid customerAccountBalanceSpoolEntryId, ServiceHeader serviceHeader);

        /// <summary>
        /// status and customerFilter are plain ints, so callers pass numeric filter values.
        /// </summary>
        PageCollectionInfo<CustomerAccountBalanceSpoolEntryDTO> FindCustomerAccountBalanceSpoolEntries(Guid customerAccountBalanceSpoolId, int status, string text, int customerFilter, int pageIndex, int pageSize, ServiceHeader serviceHeader);

        /// <summary>
        /// Has no pageIndex, only pageSize and daysCap, and returns the summary DTO shape.
        /// </summary>
        PageCollectionInfo<CustomerAccountBalanceSpoolEntrySummaryDTO> FindQueableCustomerAccountBalanceSpoolEntries(int pageSize, int daysCap, ServiceHeader serviceHeader);

        PageCollectionInfo<CustomerAccountBalanceSpoolEntryConstituentDTO> FindCustomerAccountBalanceSpoolEntryConstituents(Guid customerAccountBalanceSpoolEntryId, int pageIndex, int pageSize, ServiceHeader serviceHeader);

        bool SpoolCustomerAccountBalances(CustomerAccountBalanceSpoolDTO customerAccountBalanceSpoolDTO, List<SavingsProductDTO> savingsProductDTOs, List<InvestmentProductDTO> investmentProductDTOs, ServiceHeader serviceHeader);

        bool PostCustomerAccountBalanceSpoolEntry(Guid customerAccountBalanceSpoolEntryId, ServiceHeader serviceHeader);

        bool UnPostCustomerAccountBalanceSpoolEntry(Guid customerAccountBalanceSpoolEntryId, ServiceHeader serviceHeader);

        #endregion
    }
}
