/*
 * Declares the contract for overdraft protection records on customer accounts: lookup by Guid, a
 * paged search, add, update and remove, plus a method that works on a caller-supplied list of
 * customer accounts. Add returns the DTO, while update and remove report a bool.
 */
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.AccountsModule;
using Infrastructure.Crosscutting.Framework.Utils;
using System;
using System.Collections.Generic;


namespace Application.MainBoundedContext.AccountsModule.Services
{
    public interface ICustomerAccountOverdraftProtectionAppService
    {
        #region Customer Account OverdraftProtection

        CustomerAccountOverdraftProtectionDTO FindCustomerAccountOverdraftProtection(Guid customerAccountOverdraftProtectionId, ServiceHeader serviceHeader);

        /// <summary>
        /// text and customerFilter narrow the search, and pageIndex and pageSize select the page.
        /// </summary>
        PageCollectionInfo<CustomerAccountOverdraftProtectionDTO> FindCustomerAccountsOverdraftProtection(string text, int customerFilter, int pageIndex,
            int pageSize, ServiceHeader serviceHeader);

        CustomerAccountOverdraftProtectionDTO AddNewCustomerAccountOverdraftProtection(CustomerAccountOverdraftProtectionDTO customerAccountOverdraftProtectionDTO, ServiceHeader serviceHeader);

        bool UpdateCustomerAccountOverdraftProtection(CustomerAccountOverdraftProtectionDTO customerAccountOverdraftProtectionDTO, ServiceHeader serviceHeader);

        /// <summary>
        /// Removal takes the whole DTO, not just its id.
        /// </summary>
        bool RemoveCustomerAccountOverdraftProtection(CustomerAccountOverdraftProtectionDTO customerAccountOverdraftProtectionDTO, ServiceHeader serviceHeader);

        /// <summary>
        /// Has no return value, so results come back to the caller, if at all, through the
        /// CustomerAccountDTO objects in the list passed in.
        /// </summary>
        void FetchCustomerAccountAvailableOverdraftBalance(List<CustomerAccountDTO> customerAccounts, ServiceHeader serviceHeader);

        #endregion
    }
}
