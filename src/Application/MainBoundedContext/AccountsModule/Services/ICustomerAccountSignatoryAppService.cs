/*
 * Declares the contract for signatories attached to customer accounts. It covers single and batch
 * add, update, batch remove, lookup by signatory id, and two by-account lookups: one returns a
 * full list and the other a page.
 */
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.AccountsModule;
using Infrastructure.Crosscutting.Framework.Utils;
using System;
using System.Collections.Generic;


namespace Application.MainBoundedContext.AccountsModule.Services
{
    public interface ICustomerAccountSignatoryAppService
    {
        #region Customer Account Signatories

        CustomerAccountSignatoryDTO AddNewCustomerAccountSignatory(CustomerAccountSignatoryDTO customerAccountSignatoryDTO, ServiceHeader serviceHeader);

        /// <summary>
        /// The batch add returns only a bool, unlike the single add, which returns the DTO.
        /// </summary>
        bool AddNewCustomerAccountSignatories(List<CustomerAccountSignatoryDTO> customerAccountSignatoryDTOs, ServiceHeader serviceHeader);

        bool UpdateCustomerAccountSignatory(CustomerAccountSignatoryDTO customerAccountSignatoryDTO, ServiceHeader serviceHeader);

        /// <summary>
        /// Removal exists only in batch form, so removing one signatory means passing a one-item
        /// list.
        /// </summary>
        bool RemoveCustomerAccountSignatories(List<CustomerAccountSignatoryDTO> customerAccountSignatoryDTOs, ServiceHeader serviceHeader);

        CustomerAccountSignatoryDTO FindCustomerAccountSignatory(Guid customerAccountSignatoryId, ServiceHeader serviceHeader);

        /// <summary>
        /// Returns all signatories of the account as a List, while the overload below takes
        /// pageIndex and pageSize instead.
        /// </summary>
        List<CustomerAccountSignatoryDTO> FindCustomerAccountSignatories(Guid customerAccountId, ServiceHeader serviceHeader);

        PageCollectionInfo<CustomerAccountSignatoryDTO> FindCustomerAccountSignatories(Guid customerAccountId, int pageIndex, int pageSize, ServiceHeader serviceHeader);

        #endregion
    }
}
