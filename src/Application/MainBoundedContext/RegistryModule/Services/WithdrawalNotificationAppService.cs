/*
 * Drives withdrawal notifications through settlement and keeps their settlement lines. Marking
 * settled takes a Verified notification to Posted and stamps the settling user and time. Resetting
 * takes a Posted one back to Verified, clears those stamps and deletes its settlement lines.
 * Updating replaces all of a notification's settlement lines with new ones from
 * WithdrawalSettlementFactory. Each method does its work in one writable DbContext scope through
 * the two repositories and saves once, at the end.
 */
using System;
using System.Collections.Generic;
using Application.MainBoundedContext.DTO.RegistryModule;
using Domain.MainBoundedContext.RegistryModule.Aggregates.WithdrawalNotificationAgg;
using Domain.MainBoundedContext.RegistryModule.Aggregates.WithdrawalSettlementAgg;
using Domain.Seedwork;
using Infrastructure.Crosscutting.Framework.Utils;
using Valrezo.EntityFramework.Interfaces;

namespace Application.MainBoundedContext.RegistryModule.Services
{
    public class WithdrawalNotificationAppService : IWithdrawalNotificationAppService
    {
        private readonly IDbContextScopeFactory _dbContextScopeFactory;
        private readonly IRepository<WithdrawalNotification> _withdrawalNotificationRepository;
        private readonly IRepository<WithdrawalSettlement> _withdrawalSettlementRepository;

        public WithdrawalNotificationAppService(IDbContextScopeFactory dbContextScopeFactory,
            IRepository<WithdrawalNotification> withdrawalNotificationRepository,
            IRepository<WithdrawalSettlement> withdrawalSettlementRepository)
        {
            if (dbContextScopeFactory == null)
                throw new ArgumentNullException("dbContextScopeFactory");

            if (withdrawalNotificationRepository == null)
                throw new ArgumentNullException("withdrawalNotificationRepository");

            if (withdrawalSettlementRepository == null)
                throw new ArgumentNullException("withdrawalSettlementRepository");

            _dbContextScopeFactory = dbContextScopeFactory;
            _withdrawalNotificationRepository = withdrawalNotificationRepository;
            _withdrawalSettlementRepository = withdrawalSettlementRepository;
        }

        public bool MarkWithdrawalNotificationSettled(WithdrawalSettlementBatchEntryDTO withdrawalSettlementBatchEntryDTO, ServiceHeader serviceHeader)
        {
            // A null entry returns false before any scope is opened.
            if (withdrawalSettlementBatchEntryDTO == null)
                return false;

            using (var scope = _dbContextScopeFactory.Create())
            {
                var withdrawalNotification = _withdrawalNotificationRepository.Get(withdrawalSettlementBatchEntryDTO.WithdrawalNotificationId, serviceHeader);
                // Only a Verified notification can be settled; a missing one or any other status
                // returns false with nothing saved, so a second call for an already Posted
                // notification is refused.
                if (withdrawalNotification == null || withdrawalNotification.Status != (byte)DocumentStatus.Verified)
                    return false;

                withdrawalNotification.Status = (byte)DocumentStatus.Posted;
                withdrawalNotification.SettledBy = serviceHeader.ApplicationUserName;
                // DateTime.Now is the server's local time, not UTC.
                withdrawalNotification.SettledDate = DateTime.Now;

                return scope.SaveChanges(serviceHeader) > 0;
            }
        }

        public bool ResetWithdrawalNotificationSettlement(Guid withdrawalNotificationId, ServiceHeader serviceHeader)
        {
            using (var scope = _dbContextScopeFactory.Create())
            {
                var withdrawalNotification = _withdrawalNotificationRepository.Get(withdrawalNotificationId, serviceHeader);
                // Reset reverses marking and applies only to a Posted notification; any other
                // status returns false with nothing changed.
                if (withdrawalNotification == null || withdrawalNotification.Status != (byte)DocumentStatus.Posted)
                    return false;

                withdrawalNotification.Status = (byte)DocumentStatus.Verified;
                withdrawalNotification.SettledBy = null;
                withdrawalNotification.SettledDate = null;

                // Every settlement line of this notification is removed in the same scope, so the
                // status change and the removals go out in one SaveChanges.
                _withdrawalSettlementRepository.AllMatching(WithdrawalSettlementSpecifications.WithdrawalSettlementWithWithdrawalNotificationId(withdrawalNotificationId), serviceHeader)
                    .ForEach(x => _withdrawalSettlementRepository.Remove(x, serviceHeader));

                return scope.SaveChanges(serviceHeader) > 0;
            }
        }

        public bool UpdateWithdrawalSettlements(Guid withdrawalNotificationId, List<WithdrawalSettlementDTO> withdrawalSettlementDTOs, ServiceHeader serviceHeader)
        {
            using (var scope = _dbContextScopeFactory.Create())
            {
                var withdrawalNotification = _withdrawalNotificationRepository.Get(withdrawalNotificationId, serviceHeader);
                // Unlike the other two methods, this one does not check the notification's status,
                // only that it exists.
                if (withdrawalNotification == null)
                    return false;

                // Replace, not merge: existing lines are removed before the new ones are added, so
                // three stored lines and two DTOs leave two lines after the save.
                _withdrawalSettlementRepository.AllMatching(WithdrawalSettlementSpecifications.WithdrawalSettlementWithWithdrawalNotificationId(withdrawalNotificationId), serviceHeader)
                    .ForEach(x => _withdrawalSettlementRepository.Remove(x, serviceHeader));

                // A null list counts as empty, so passing null just removes every line of the
                // notification.
                foreach (var withdrawalSettlementDTO in withdrawalSettlementDTOs ?? new List<WithdrawalSettlementDTO>())
                {
                    // Each line takes its notification id from the parameter, not from the DTO.
                    var withdrawalSettlement = WithdrawalSettlementFactory.CreateWithdrawalSettlement(withdrawalNotificationId, withdrawalSettlementDTO.CustomerAccountId,
                        withdrawalSettlementDTO.Principal, withdrawalSettlementDTO.Interest, withdrawalSettlementDTO.CarryForwards, withdrawalSettlementDTO.Reference);

                    _withdrawalSettlementRepository.Add(withdrawalSettlement, serviceHeader);
                }

                // Success is tested with >= 0, so a save reporting zero changes still succeeds, as
                // when no lines existed and the list is empty; the other two methods require more
                // than zero.
                return scope.SaveChanges(serviceHeader) >= 0;
            }
        }
    }
}
