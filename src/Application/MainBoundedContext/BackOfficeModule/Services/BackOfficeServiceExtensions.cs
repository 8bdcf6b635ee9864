/*
 * Fills product descriptions into back-office DTOs and tags computed tariffs with the dynamic
 * charge they came from. Each description fill walks its list and, per item, loads the referenced
 * customer account through the accounts service, asks that service for the account's product
 * description and copies it onto the item. The tariff method hands each charge's commissions to
 * the commissions service and flattens the results into one list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Application.MainBoundedContext.AccountsModule.Services;
using Application.MainBoundedContext.DTO.AccountsModule;
using Application.MainBoundedContext.DTO.BackOfficeModule;
using Infrastructure.Crosscutting.Framework.Utils;

namespace Application.MainBoundedContext.BackOfficeModule.Services
{
    /// <summary>
    /// The forms of the accounts and commissions services that the back office calls with its own DTOs.
    /// </summary>
    public static class BackOfficeServiceExtensions
    {
        /// <summary>
        /// A null list is treated as empty, so nothing happens; each item costs one account lookup,
        /// and this overload reads the source account id.
        /// </summary>
        public static void FetchCustomerAccountsProductDescription(this ICustomerAccountAppService customerAccountAppService, List<LoanGuarantorAttachmentHistoryDTO> loanGuarantorAttachmentHistoryDTOs, ServiceHeader serviceHeader, bool useCache = false)
        {
            (loanGuarantorAttachmentHistoryDTOs ?? new List<LoanGuarantorAttachmentHistoryDTO>()).ForEach(x =>
                x.SourceCustomerAccountCustomerAccountTypeTargetProductDescription = customerAccountAppService.FindProductDescription(x.SourceCustomerAccountId, serviceHeader, useCache));
        }

        /// <summary>
        /// Same as above but keyed on the destination account of each history entry.
        /// </summary>
        public static void FetchCustomerAccountsProductDescription(this ICustomerAccountAppService customerAccountAppService, List<LoanGuarantorAttachmentHistoryEntryDTO> loanGuarantorAttachmentHistoryEntryDTOs, ServiceHeader serviceHeader, bool useCache = false)
        {
            (loanGuarantorAttachmentHistoryEntryDTOs ?? new List<LoanGuarantorAttachmentHistoryEntryDTO>()).ForEach(x =>
                x.DestinationCustomerAccountCustomerAccountTypeTargetProductDescription = customerAccountAppService.FindProductDescription(x.DestinationCustomerAccountId, serviceHeader, useCache));
        }

        public static void FetchCustomerAccountsProductDescription(this ICustomerAccountAppService customerAccountAppService, List<CreditBatchEntryDTO> creditBatchEntryDTOs, ServiceHeader serviceHeader, bool useCache = false)
        {
            (creditBatchEntryDTOs ?? new List<CreditBatchEntryDTO>()).ForEach(x =>
                x.CustomerAccountCustomerAccountTypeTargetProductDescription = customerAccountAppService.FindProductDescription(x.CustomerAccountId, serviceHeader, useCache));
        }

        /// <summary>
        /// The tariffs of each dynamic charge's commissions, each tagged with its charge.
        /// </summary>
        public static List<TariffWrapper> ComputeTariffsByDynamicCharges(this ICommissionAppService commissionAppService, List<DynamicChargeDTO> dynamicChargeDTOs, decimal totalValue, CustomerAccountDTO customerAccountDTO, ServiceHeader serviceHeader, bool useCache = false)
        {
            // Every charge is priced against the same total value and account; for two charges
            // yielding 2 and 3 tariffs the result holds 5, the first 2 tagged with the first
            // charge. ToList runs the projection now, so each tariff is tagged before the list is
            // returned.
            return (dynamicChargeDTOs ?? new List<DynamicChargeDTO>())
                .SelectMany(dynamicChargeDTO => commissionAppService.ComputeTariffsByCommissions(dynamicChargeDTO.Commissions, totalValue, customerAccountDTO, serviceHeader, useCache)
                    .Select(tariff =>
                    {
                        // Tagging is needed because after flattening a tariff no longer shows
                        // which charge produced it.
                        tariff.DynamicCharge = dynamicChargeDTO;

                        return tariff;
                    }))
                .ToList();
        }

        private static string FindProductDescription(this ICustomerAccountAppService customerAccountAppService, Guid customerAccountId, ServiceHeader serviceHeader, bool useCache)
        {
            var customerAccountDTO = customerAccountAppService.FindCustomerAccountDTO(customerAccountId, serviceHeader);

            // An account that cannot be found yields null, which then overwrites the item's
            // description.
            if (customerAccountDTO == null)
                return null;

            // Wraps the single account in a one-item list to reuse the list-based fetch on the
            // accounts service, then reads the description from the same DTO.
            customerAccountAppService.FetchCustomerAccountsProductDescription(new List<CustomerAccountDTO> { customerAccountDTO }, serviceHeader, useCache);

            return customerAccountDTO.CustomerAccountTypeTargetProductDescription;
        }
    }
}
