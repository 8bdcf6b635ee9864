/*
 * Declares the application-service contract for withdrawal settlement modes and the commissions
 * attached to each mode. Modes can be added or updated with or without a list of CommissionDTO.
 * They can be found as a full list, as a page with or without a text filter, by id, as the default
 * mode, as a cached default, or by savings product id. Commissions can also be read and replaced
 * separately through the mode's Guid. Every call takes a ServiceHeader.
 */
using System;
using System.Collections.Generic;

using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.AccountsModule;
using Application.MainBoundedContext.DTO.RegistryModule;

using Infrastructure.Crosscutting.Framework.Utils;

namespace Application.MainBoundedContext.RegistryModule.Services
{
    public interface IWithdrawalSettlementModeAppService
    {
        WithdrawalSettlementModeDTO AddNewWithdrawalSettlementMode(WithdrawalSettlementModeDTO withdrawalSettlementModeDTO, ServiceHeader serviceHeader);

        /// <summary>
        /// This overload takes the commission list in the same call as the new mode.
        /// </summary>
        WithdrawalSettlementModeDTO AddNewWithdrawalSettlementMode(WithdrawalSettlementModeDTO withdrawalSettlementModeDTO, List<CommissionDTO> commissionDTOs, ServiceHeader serviceHeader);

        bool UpdateWithdrawalSettlementMode(WithdrawalSettlementModeDTO withdrawalSettlementModeDTO, ServiceHeader serviceHeader);

        bool UpdateWithdrawalSettlementMode(WithdrawalSettlementModeDTO withdrawalSettlementModeDTO, List<CommissionDTO> commissionDTOs, ServiceHeader serviceHeader);

        List<WithdrawalSettlementModeDTO> FindWithdrawalSettlementModes(ServiceHeader serviceHeader);

        PageCollectionInfo<WithdrawalSettlementModeDTO> FindWithdrawalSettlementModes(Int32 pageIndex, Int32 pageSize, ServiceHeader serviceHeader);

        PageCollectionInfo<WithdrawalSettlementModeDTO> FindWithdrawalSettlementModes(String text, Int32 pageIndex, Int32 pageSize, ServiceHeader serviceHeader);

        WithdrawalSettlementModeDTO FindWithdrawalSettlementMode(Guid withdrawalSettlementModeId, ServiceHeader serviceHeader);

        WithdrawalSettlementModeDTO FindDefaultWithdrawalSettlementMode(ServiceHeader serviceHeader);

        WithdrawalSettlementModeDTO FindCachedDefaultWithdrawalSettlementMode(ServiceHeader serviceHeader);

        /// <summary>
        /// Looks a mode up by a savings product Guid instead of by the mode's own Guid.
        /// </summary>
        WithdrawalSettlementModeDTO FindWithdrawalSettlementModeWithSavingsProductId(Guid savingsProductId, ServiceHeader serviceHeader);
        
        List<CommissionDTO> FindCommissions(Guid withdrawalSettlementModeId, ServiceHeader serviceHeader);

        /// <summary>
        /// Takes the mode's Guid and a commission list and reports the outcome as a bool.
        /// </summary>
        bool UpdateCommissions(Guid withdrawalSettlementModeId, List<CommissionDTO> commissions, ServiceHeader serviceHeader);
    }
}
