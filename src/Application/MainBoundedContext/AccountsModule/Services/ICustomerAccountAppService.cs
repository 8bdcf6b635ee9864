/*
 * Contract for customer accounts. It covers creating one account, or a customer's accounts across
 * savings, investment and loan products at once. It also enriches existing DTO lists with product
 * descriptions and balances, and offers many lookups by customer, product id or code, and serial
 * numbers. Reads return either CustomerAccountDTO or the CustomerAccountSummaryDTO shape, in full
 * lists or PageCollectionInfo pages. Every method takes a ServiceHeader.
 */
using System;
using System.Collections.Generic;
using Application.MainBoundedContext.DTO.AccountsModule;
using Application.MainBoundedContext.DTO.RegistryModule;
using Infrastructure.Crosscutting.Framework.Utils;

namespace Application.MainBoundedContext.AccountsModule.Services
{
    public interface ICustomerAccountAppService
    {
        CustomerAccountDTO AddNewCustomerAccount(CustomerAccountDTO customerAccountDTO, ServiceHeader serviceHeader);

        /// <summary>
        /// Takes the customer plus three product lists and returns one bool for the whole set,
        /// rather than the created accounts.
        /// </summary>
        bool AddNewCustomerAccounts(CustomerDTO customerDTO, List<SavingsProductDTO> savingsProductDTOs, List<InvestmentProductDTO> investmentProductDTOs, List<LoanProductDTO> loanProductDTOs, ServiceHeader serviceHeader);

        /// <summary>
        /// The three Fetch overloads return nothing, so whatever they produce can reach the caller
        /// only through the DTOs in the passed list. They differ only in the list's element type.
        /// </summary>
        void FetchCustomerAccountsProductDescription(List<CustomerAccountDTO> customerAccountDTOs, ServiceHeader serviceHeader, bool useCache = false);

        void FetchCustomerAccountsProductDescription(List<StandingOrderDTO> standingOrderDTOs, ServiceHeader serviceHeader, bool useCache = false);

        void FetchCustomerAccountsProductDescription(List<StandingOrderHistoryDTO> standingOrderHistoryDTOs, ServiceHeader serviceHeader, bool useCache = false);

        /// <summary>
        /// cutOffDate is nullable and defaults to null, so callers may omit it entirely.
        /// </summary>
        void FetchCustomerAccountBalances(List<CustomerAccountDTO> customerAccountDTOs, ServiceHeader serviceHeader, DateTime? cutOffDate = null);

        CustomerAccountDTO FindCustomerAccountDTO(Guid customerAccountId, ServiceHeader serviceHeader);

        List<CustomerAccountDTO> FindCustomerAccountDTOsByCustomerIdAndCustomerAccountTypeTargetProductId(Guid customerId, Guid customerAccountTypeTargetProductId, ServiceHeader serviceHeader);

        /// <summary>
        /// Unlike the overload above, this one adds a nullable loanCaseId between the customer and
        /// the target product.
        /// </summary>
        List<CustomerAccountDTO> FindCustomerAccountDTOsByCustomerIdLoanCaseIdAndCustomerAccountTypeTargetProductId(Guid customerId, Guid? loanCaseId, Guid customerAccountTypeTargetProductId, ServiceHeader serviceHeader);

        List<CustomerAccountDTO> FindCustomerAccountsByCustomerIdAndCustomerAccountTypeProductCode(Guid customerId, int customerAccountTypeProductCode, ServiceHeader serviceHeader);

        List<CustomerAccountDTO> FindCustomerAccountsByCustomerIdAndCustomerAccountTypeProductCodes(Guid customerId, int[] customerAccountTypeProductCodes, ServiceHeader serviceHeader);

        List<CustomerAccountSummaryDTO> FindCustomerAccountSummaryDTOsByCustomerIdAndCustomerAccountTypeTargetProductIds(Guid customerId, Guid[] customerAccountTypeTargetProductIds, ServiceHeader serviceHeader);

        PageCollectionInfo<CustomerAccountSummaryDTO> FindCustomerAccountSummaryDTOsByCustomerAccountTypeTargetProductId(Guid customerAccountTypeTargetProductId, int pageIndex, int pageSize, ServiceHeader serviceHeader);

        PageCollectionInfo<CustomerAccountSummaryDTO> FindCustomerAccountSummaryDTOsByProductCode(int productCode, string text, int status, int pageIndex, int pageSize, ServiceHeader serviceHeader);

        CustomerAccountSummaryDTO FindCustomerAccountSummary(Guid customerAccountId, ServiceHeader serviceHeader);

        List<CustomerAccountDTO> FindCustomerAccountsByCustomerId(Guid customerId, ServiceHeader serviceHeader);

        /// <summary>
        /// This is the only paged query here without a pageSize parameter, so callers cannot choose
        /// the page size. Balances and product descriptions are requested through two separate
        /// flags.
        /// </summary>
        PageCollectionInfo<CustomerAccountDTO> FindCustomerAccountsByCustomerId(Guid customerId, bool includeBalances, bool includeProductDescription, int pageIndex, ServiceHeader serviceHeader);

        List<CustomerAccountSummaryDTO> FindCustomerAccountsByCustomerSerialNumber(int customerSerialNumber, int customerAccountTypeProductCode, int customerAccountTypeTargetProductCode, int customerAccountSerialNumber, ServiceHeader serviceHeader);
    }
}
