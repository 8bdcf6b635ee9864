/*
 * Declares the standing-order contract: add, update, unlock a batch with remarks, and disregard
 * the history tied to a transaction origin id. It also declares many lookups: by page, by text and
 * int filters, by benefactor or beneficiary customer or customer account, and by int trigger.
 * Every lookup takes an includeProductDescription flag that defaults to false, except in
 * FindStandingOrdersByBeneficiaryCustomerId.
 */
using System;
using System.Collections.Generic;
using Application.MainBoundedContext.DTO.AccountsModule;
using Infrastructure.Crosscutting.Framework.Utils;

namespace Application.MainBoundedContext.AccountsModule.Services
{
    public interface IStandingOrderAppService
    {
        StandingOrderDTO AddNewStandingOrder(StandingOrderDTO standingOrderDTO, ServiceHeader serviceHeader);

        bool UpdateStandingOrder(StandingOrderDTO standingOrderDTO, ServiceHeader serviceHeader);

        /// <summary>
        /// Unlocks a whole list in one call, with a single remarks text for all of them, and
        /// reports the outcome as a bool.
        /// </summary>
        bool UnlockStandingOrders(List<StandingOrderDTO> standingOrderDTOs, string remarks, ServiceHeader serviceHeader);

        /// <summary>
        /// Keyed by a transaction origin Guid rather than by a standing order id.
        /// </summary>
        bool DisregardStandingOrderHistory(Guid transactionOriginIdentifier, ServiceHeader serviceHeader);

        List<StandingOrderDTO> FindStandingOrders(ServiceHeader serviceHeader, bool includeProductDescription = false);

        PageCollectionInfo<StandingOrderDTO> FindStandingOrders(int pageIndex, int pageSize, ServiceHeader serviceHeader, bool includeProductDescription = false);

        /// <summary>
        /// Of the paged lookups, only this overload takes excludeLocked, so only it can leave
        /// locked orders out.
        /// </summary>
        PageCollectionInfo<StandingOrderDTO> FindStandingOrders(string text, int customerAccountFilter, int customerFilter, int pageIndex, int pageSize, bool excludeLocked, ServiceHeader serviceHeader, bool includeProductDescription = false);

        /// <summary>
        /// Same filters as the overload above, plus an int trigger, but without excludeLocked.
        /// </summary>
        PageCollectionInfo<StandingOrderDTO> FindStandingOrders(int trigger, string text, int customerAccountFilter, int customerFilter, int pageIndex, int pageSize, ServiceHeader serviceHeader, bool includeProductDescription = false);

        /// <summary>
        /// History is paged per standing order, by its Guid.
        /// </summary>
        PageCollectionInfo<StandingOrderHistoryDTO> FindStandingOrderHistory(Guid standingOrderId, int pageIndex, int pageSize, ServiceHeader serviceHeader, bool includeProductDescription = false);

        StandingOrderDTO FindStandingOrder(Guid standingOrderId, ServiceHeader serviceHeader, bool includeProductDescription = false);

        /// <summary>
        /// The benefactor account id is nullable here and in the next overload, while the
        /// beneficiary account id is required.
        /// </summary>
        List<StandingOrderDTO> FindStandingOrders(Guid? benefactorCustomerAccountId, Guid beneficiaryCustomerAccountId, ServiceHeader serviceHeader, bool includeProductDescription = false);

        List<StandingOrderDTO> FindStandingOrders(Guid? benefactorCustomerAccountId, Guid beneficiaryCustomerAccountId, int trigger, ServiceHeader serviceHeader, bool includeProductDescription = false);

        /// <summary>
        /// Alongside the customer id, takes an int benefactorCustomerAccountTypeProductCode.
        /// </summary>
        List<StandingOrderDTO> FindStandingOrdersByBenefactorCustomerId(Guid benefactorCustomerId, int benefactorCustomerAccountTypeProductCode, ServiceHeader serviceHeader, bool includeProductDescription = false);

        /// <summary>
        /// includeProductDescription has no default here, so every caller must pass it explicitly.
        /// </summary>
        List<StandingOrderDTO> FindStandingOrdersByBeneficiaryCustomerId(Guid beneficiaryCustomerId, ServiceHeader serviceHeader, bool includeProductDescription);

        List<StandingOrderDTO> FindStandingOrdersByBenefactorCustomerAccountId(Guid benefactorCustomerAccountId, ServiceHeader serviceHeader, bool includeProductDescription = false);

        List<StandingOrderDTO> FindStandingOrdersByBeneficiaryCustomerAccountId(Guid beneficiaryCustomerAccountId, ServiceHeader serviceHeader, bool includeProductDescription = false);

        /// <summary>
        /// The trigger overloads of the by-account lookups add an int trigger to the same account
        /// id.
        /// </summary>
        List<StandingOrderDTO> FindStandingOrdersByBeneficiaryCustomerAccountId(Guid beneficiaryCustomerAccountId, int trigger, ServiceHeader serviceHeader, bool includeProductDescription = false);

        List<StandingOrderDTO> FindStandingOrdersByBenefactorCustomerAccountId(Guid benefactorCustomerAccountId, int trigger, ServiceHeader serviceHeader, bool includeProductDescription = false);
    }
}
