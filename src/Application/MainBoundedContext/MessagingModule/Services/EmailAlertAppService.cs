/*
 * Turns bulk message batch entries into stored e-mail alerts. Each entry with an address becomes a
 * MailMessage value, which EmailAlertFactory wraps with the entry's customer id before it is added
 * to the repository. All additions share one context scope and one SaveChanges.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Application.MainBoundedContext.DTO.MessagingModule;
using Domain.MainBoundedContext.MessagingModule.Aggregates.EmailAlertAgg;
using Domain.MainBoundedContext.ValueObjects;
using Domain.Seedwork;
using Infrastructure.Crosscutting.Framework.Utils;
using Valrezo.EntityFramework.Interfaces;

namespace Application.MainBoundedContext.MessagingModule.Services
{
    /// <summary>
    /// Queues e-mail alerts, pending delivery, for the recipients of an authorized bulk message batch.
    /// </summary>
    public class EmailAlertAppService : IEmailAlertAppService
    {
        private readonly IDbContextScopeFactory _dbContextScopeFactory;
        private readonly IRepository<EmailAlert> _emailAlertRepository;

        public EmailAlertAppService(IDbContextScopeFactory dbContextScopeFactory, IRepository<EmailAlert> emailAlertRepository)
        {
            if (dbContextScopeFactory == null)
                throw new ArgumentNullException("dbContextScopeFactory");

            if (emailAlertRepository == null)
                throw new ArgumentNullException("emailAlertRepository");

            _dbContextScopeFactory = dbContextScopeFactory;
            _emailAlertRepository = emailAlertRepository;
        }

        /// <summary>
        /// One alert per entry that has an e-mail address, carrying the batch's subject, body and priority.
        /// Entries without an address are passed over.
        /// </summary>
        public bool AddNewEmailAlerts(List<BulkMessageBatchEntryDTO> bulkMessageBatchEntryDTOs, ServiceHeader serviceHeader)
        {
            // Null or empty input returns false before any context scope is opened.
            if (bulkMessageBatchEntryDTOs == null || !bulkMessageBatchEntryDTOs.Any())
                return false;

            using (var dbContextScope = _dbContextScopeFactory.Create())
            {
                // Whitespace-only addresses are skipped as well as empty ones.
                foreach (var entry in bulkMessageBatchEntryDTOs.Where(x => !string.IsNullOrWhiteSpace(x.AddressEmail)))
                {
                    // The address is trimmed before use. The message starts with the pending
                    // delivery status and uses the Email type's description as its type text.
                    var mailMessage = new MailMessage(null, entry.AddressEmail.Trim(), null, entry.BulkMessageBatchMessageSubject, entry.BulkMessageBatchMessageBody, false,
                        (int)DLRStatus.Pending, null, 0, EnumHelper.GetDescription(BulkMessageType.Email), entry.BulkMessageBatchPriority, 0, false, null);

                    _emailAlertRepository.Add(EmailAlertFactory.CreateEmailAlert(entry.CustomerId, mailMessage), serviceHeader);
                }

                // Nothing is saved until this single call after the loop. True means it reported
                // more than zero changes, so a list whose entries all lack an address can report
                // false.
                return dbContextScope.SaveChanges(serviceHeader) > 0;
            }
        }
    }
}
