/*
 * Contract for the settlement side of withdrawal notifications: marking one settled from a batch
 * entry, undoing that settlement, and replacing the settlement lines recorded against a
 * notification, each reporting success as a bool.
 */
using System;
using System.Collections.Generic;
using Application.MainBoundedContext.DTO.RegistryModule;
using Infrastructure.Crosscutting.Framework.Utils;

namespace Application.MainBoundedContext.RegistryModule.Services
{
    public interface IWithdrawalNotificationAppService
    {
        bool MarkWithdrawalNotificationSettled(WithdrawalSettlementBatchEntryDTO withdrawalSettlementBatchEntryDTO, ServiceHeader serviceHeader);

        bool ResetWithdrawalNotificationSettlement(Guid withdrawalNotificationId, ServiceHeader serviceHeader);

        bool UpdateWithdrawalSettlements(Guid withdrawalNotificationId, List<WithdrawalSettlementDTO> withdrawalSettlementDTOs, ServiceHeader serviceHeader);
    }
}
