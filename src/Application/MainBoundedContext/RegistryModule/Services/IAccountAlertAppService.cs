/*
 * Declares the contract for account alert DTOs tied to a customer Guid. It covers a bulk
 * collection update, lookups by customer with or without an integer type filter, and single add,
 * update and find calls. It also offers a paged text search and an upsert. Every member is
 * synchronous and takes a ServiceHeader.
 */
namespace Application.MainBoundedContext.RegistryModule.Services
{
    using Application.MainBoundedContext.DTO;
    using Application.MainBoundedContext.DTO.RegistryModule;
    using Infrastructure.Crosscutting.Framework.Utils;
    using System;
    using System.Collections.Generic;

    public interface IAccountAlertAppService
    {
        bool UpdateAccountAlertCollection(Guid customerId, List<AccountAlertDTO> accountAlertCollection, ServiceHeader serviceHeader);

        List<AccountAlertDTO> FindAccountAlertCollection(Guid customerId, ServiceHeader serviceHeader);
        List<AccountAlertDTO> FindAccountAlertCollection(Guid customerId, int accountAlertType, ServiceHeader serviceHeader);
        /// <summary>
        /// Has the same parameters as the typed lookup above, so callers choose between the cached
        /// and uncached forms by method name alone.
        /// </summary>
        List<AccountAlertDTO> FindCachedAccountAlertCollection(Guid customerId, int accountAlertType, ServiceHeader serviceHeader);

        AccountAlertDTO AddAccountAlert(AccountAlertDTO accountAlertDTO, ServiceHeader serviceHeader);
        bool UpdateAccountAlert(AccountAlertDTO accountAlertDTO, ServiceHeader serviceHeader);
        AccountAlertDTO FindAccountAlert(Guid accountAlertId, ServiceHeader serviceHeader);

        /// <summary>
        /// Returns a PageCollectionInfo wrapper instead of a plain list, with pageIndex and
        /// pageSize choosing the page and text as the filter.
        /// </summary>
        PageCollectionInfo<AccountAlertDTO> FindAccountAlertsByCustomerIdAndFilterInPage(Guid customerId, string text, int pageIndex, int pageSize, ServiceHeader serviceHeader);

        bool UpsertAccountAlert(AccountAlertDTO accountAlertDTO, ServiceHeader serviceHeader);
    }
}
