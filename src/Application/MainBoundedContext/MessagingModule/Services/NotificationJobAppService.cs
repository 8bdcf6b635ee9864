/*
 * Manages notification jobs through a Queued, Posted and Exception status cycle, with each write
 * in its own DbContext scope and each read in a read-only scope. New jobs are saved as Queued and
 * announced to the broker by Id, and the broker-facing query returns a random page of queueable
 * jobs. Posting first flips a job from Queued to Posted, then for each account alert item builds
 * charge journals with double entries plus text and email alerts, bulk-saves them, and forwards
 * pending alerts to the broker from the save callback. A failed bulk save or validation errors
 * move the job from Posted to Exception, and un-posting returns Posted or Exception jobs to Queued
 * and announces them again.
 */
namespace Application.MainBoundedContext.MessagingModule.Services
{
    #region Using Directives

    using Application.MainBoundedContext.AdministrationModule.Services;
    using Application.MainBoundedContext.Services;
    using DTO;
    using DTO.Extensions;
    using DTO.AdministrationModule;
    using DTO.AccountsModule;
    using DTO.MessagingModule;

    using Domain.Seedwork;
    using Domain.Seedwork.Specification;
    using Domain.MainBoundedContext;

    using Domain.MainBoundedContext.AccountsModule.Aggregates.JournalAgg;
    using Domain.MainBoundedContext.ValueObjects;
    using Domain.MainBoundedContext.AdministrationModule.Aggregates.PostingPeriodAgg;
    using Domain.MainBoundedContext.MessagingModule.Aggregates.NotificationJobAgg;
    using Domain.MainBoundedContext.MessagingModule.Aggregates.TextAlertAgg;
    using Domain.MainBoundedContext.MessagingModule.Aggregates.EmailAlertAgg;

    using Infrastructure.Crosscutting.Framework.Configuration;
    using Infrastructure.Crosscutting.Framework.Utils;

    using Valrezo.EntityFramework.Interfaces;

    using System;
    using System.Linq;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq.Expressions;
    using System.Text;

    using Infrastructure.Crosscutting.Framework;
    #endregion
    public class NotificationJobAppService : INotificationJobAppService
    {
        /// <summary>
        /// Set once by the constructor, which rejects null for each dependency, so no other method
        /// needs to check them.
        /// </summary>
        private readonly IDbContextScopeFactory _dbContextScopeFactory;
        private readonly IRepository<NotificationJob> _notificationJobRepository;
        private readonly IPostingPeriodAppService _postingPeriodAppService;
        private readonly IJournalEntryPostingService _journalEntryPostingService;
        private readonly IBrokerService _brokerService;

        private readonly IServiceBrokerConfigOptions _serviceBrokerConfigOptions;

        /// <summary>
        /// Each null dependency throws ArgumentNullException carrying the parameter name before any
        /// field is assigned.
        /// </summary>
        public NotificationJobAppService(IDbContextScopeFactory dbContextScopeFactory,
               IRepository<NotificationJob> notificationJobRepository,
               IPostingPeriodAppService postingPeriodAppService,
               IJournalEntryPostingService journalEntryPostingService,
               IBrokerService brokerService,
               IServiceBrokerConfigOptions serviceBrokerConfigOptions)
        {

            if (dbContextScopeFactory == null)
                throw new ArgumentNullException("dbContextScopeFactory");

            if (notificationJobRepository == null)
                throw new ArgumentNullException("notificationJobRepository");

            if (postingPeriodAppService == null)
                throw new ArgumentNullException("postingPeriodAppService");

            if (journalEntryPostingService == null)
                throw new ArgumentNullException("journalEntryPostingService");

            if (brokerService == null)
                throw new ArgumentNullException("brokerService");

            if (serviceBrokerConfigOptions == null)
                throw new ArgumentNullException("serviceBrokerConfigOptions");

            _dbContextScopeFactory = dbContextScopeFactory;
            _notificationJobRepository = notificationJobRepository;
            _postingPeriodAppService = postingPeriodAppService;
            _journalEntryPostingService = journalEntryPostingService;
            _brokerService = brokerService;

            _serviceBrokerConfigOptions = serviceBrokerConfigOptions;
        }

        /// <summary>
        /// Returns null when the input is null or when SaveChanges reports no changed rows;
        /// otherwise returns a projection of the saved entity rather than the caller's object.
        /// </summary>
        public NotificationJobDTO AddNewNotificationJob(NotificationJobDTO notificationJobDTO, ServiceHeader serviceHeader)
        {

            if (notificationJobDTO != null)
            {

                using (IDbContextScope dbContextScope = _dbContextScopeFactory.Create())
                {

                    // The alert trigger and alert type enums are passed to the factory as ints.
                    var notificationJob = NotificationJobFactory.CreateNotificationJob(notificationJobDTO.RecordId, (int)notificationJobDTO.AlertTrigger, (int)notificationJobDTO.AlertType, notificationJobDTO.PrimaryDescription,
                        notificationJobDTO.SecondaryDescription, notificationJobDTO.Reference, notificationJobDTO.TotalValue, notificationJobDTO.ValueDate, notificationJobDTO.MediaSKU,
                        notificationJobDTO.MailSender);

                    // A Guid.Empty customer is stored as null, which lets
                    // MarkNotificationJobPosted fill the customer in later, since it only sets
                    // CustomerId when it has no value.
                    notificationJob.CustomerId = notificationJobDTO.CustomerId == null || notificationJobDTO.CustomerId == Guid.Empty ? null : notificationJobDTO.CustomerId;

                    // Every new job starts Queued, the only status MarkNotificationJobPosted will
                    // move to Posted.
                    notificationJob.Status = (byte)NotificationJobStatus.Queued;

                    notificationJob.CreatedBy = notificationJobDTO.CreatedBy;

                    _notificationJobRepository.Add(notificationJob, serviceHeader);

                    // A save count above zero is success; zero turns the result into null, which
                    // skips the broker call below.
                    if (dbContextScope.SaveChanges(serviceHeader) > 0)
                    {
                        notificationJobDTO = notificationJob.ProjectedAs<NotificationJobDTO>();
                    }
                    else
                    {
                        notificationJobDTO = null;
                    }
                }

                if (notificationJobDTO != null)
                {
                    // The broker gets a DTO carrying only the Id, not the full projected job.
                    var notificationJobDTOLocalRef = new NotificationJobDTO()
                    {
                        Id = notificationJobDTO.Id,
                    };
                    // This call runs after the scope is disposed and only when the save reported
                    // changed rows.
                    _brokerService.ProcessNotificationJobs(DMLCommand.Insert, serviceHeader, notificationJobDTOLocalRef);
                    return notificationJobDTO;
                }

                return null;
            }

            return null;
        }

        /// <summary>
        /// An empty Guid returns null at once without opening a scope; any other Id is projected
        /// straight to a DTO by the repository inside a read-only scope.
        /// </summary>
        public NotificationJobDTO FindNotificationJob(Guid notificationJobId, ServiceHeader serviceHeader)
        {
            NotificationJobDTO notificationJobDTO;

            if (notificationJobId != Guid.Empty)
            {
                using (_dbContextScopeFactory.CreateReadOnly())
                {
                    notificationJobDTO = _notificationJobRepository.Get<NotificationJobDTO>(notificationJobId, serviceHeader);
                }
            }
            else
            {
                return null;
            }
            return notificationJobDTO;
        }

        public PageCollectionInfo<NotificationJobDetailDTO> FindNotificationJobs(DateTime startDate, DateTime endDate, String text, int notificationJobFilter, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                // The specification combines the date range, search text and filter with the text
                // search mode read from the service broker settings for this header.
                var iSpecification = NotificationJobSpecifications.NotificationJobFullText(startDate, endDate, text, notificationJobFilter, _serviceBrokerConfigOptions.GetServiceBrokerSettings(serviceHeader).SqlTextSearchMode);
                var orderBy = new List<string>() { "SequentialId" };
                // Results are paged by pageIndex and pageSize and ordered by SequentialId.
                var notificationJobPageCollectionCombined = _notificationJobRepository.AllMatchingPaged(iSpecification, pageIndex, pageSize, orderBy, true, serviceHeader);

                // A null result from the repository is passed back as null; otherwise the page's
                // entities are projected to detail DTOs and the total ItemsCount is copied so
                // callers can page.
                if (notificationJobPageCollectionCombined != null)
                {
                    var notificationJobPageCollection = notificationJobPageCollectionCombined.PageCollection
                                                                          .ProjectedAsCollection<NotificationJobDetailDTO>();
                    var pageCollectionInfo = new PageCollectionInfo<NotificationJobDetailDTO>()
                    {
                        PageCollection = notificationJobPageCollection,
                        ItemsCount = notificationJobPageCollectionCombined.ItemsCount
                    };
                    return pageCollectionInfo;
                }
                else return null;
            }
        }

        /// <summary>
        /// This finds NotificationJobs that are fit to be queued over a service broker for alert and journal processing.
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="daysCap"></param>
        /// <param name="serviceHeader"></param>
        /// <returns></returns>
        public PageCollectionInfo<NotificationJobDTO> FindQueableNotificationJobs(int pageSize, int daysCap, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var notificationJobByQueableStatus = NotificationJobSpecifications.QueableNotificationJobs(daysCap);
                var orderBy = new List<String>() { "SequentialId" };
                // The repository picks up to pageSize matching jobs at random, ordered by
                // SequentialId, and projects them to DTOs itself.
                var notificationJobRandomPageCollection = _notificationJobRepository.AllMatchingRandom<NotificationJobDTO>(notificationJobByQueableStatus, pageSize, orderBy, true, serviceHeader);
                return notificationJobRandomPageCollection;
            }
        }

        /// <summary>
        /// Returns true only when a bulk-save callback reported rows written; a job that is not
        /// Queued, or a missing job, returns false without building anything.
        /// </summary>
        public bool PostNotificationJob(Guid notificationJobId, List<AccountAlertCollectionInfo> accountAlertCollectionInfoList, ServiceHeader serviceHeader)
        {

            var notificationJobSaveResult = false;

            // Marking comes first, so a second call for the same job finds it Posted, fails the
            // mark and creates no duplicate journals or alerts.
            if (MarkNotificationJobPosted(notificationJobId, accountAlertCollectionInfoList, serviceHeader))
            {
                // The job is read again in a separate read-only scope to confirm the Posted status
                // was stored before any charges are built.
                var notificationJobDTO = FindNotificationJob(notificationJobId, serviceHeader);
                if (notificationJobDTO == null || notificationJobDTO.Status != (byte)NotificationJobStatus.Posted)
                {
                    return notificationJobSaveResult;
                }

                // This changes the caller's header, so every later save and broker call here
                // carries the job's creator; a null CreatedBy keeps the existing user name.
                serviceHeader.ApplicationUserName = notificationJobDTO.CreatedBy != null ? notificationJobDTO.CreatedBy : serviceHeader.ApplicationUserName;

                if (accountAlertCollectionInfoList != null && accountAlertCollectionInfoList.Any())
                {
                    foreach (var accountAlertCollectionInfo in accountAlertCollectionInfoList)
                    {
                        // Fresh lists for each item mean each account alert item is bulk-saved in
                        // its own BulkSave call.
                        var journals = new List<Journal>(); 
                        var textAlerts = new List<TextAlert>();
                        var emailAlerts = new List<EmailAlert>();

                        
                        // Charges are journaled only when the item has no general or SMS errors;
                        // email errors do not block them. With no current posting period, no
                        // journals are built but alerts still are.
                        if (!accountAlertCollectionInfo.HasErrors && !accountAlertCollectionInfo.HasSmsErrors && accountAlertCollectionInfo.Charges != null && accountAlertCollectionInfo.Charges.Any())
                        {
                            var postingPeriodDTO = _postingPeriodAppService.FindCachedCurrentPostingPeriod(serviceHeader);
                            if (postingPeriodDTO != null)
                            {
                                foreach (var kvp in accountAlertCollectionInfo.Charges)
                                {
                                    // One journal is built per tariff wrapper, so a charge key
                                    // with two tariffs yields two journals, each with its own
                                    // amount and GL accounts.
                                    foreach (var tariffWrapper in kvp.Value)
                                    {
                                        // A non-blank PrimaryDescription wins; otherwise the
                                        // transaction code's description is used, and the journal
                                        // text becomes the tariff description, " - ", then that
                                        // text.
                                        var transactionDescription = !string.IsNullOrWhiteSpace(kvp.Key.PrimaryDescription) ? kvp.Key.PrimaryDescription ?? "": ((SystemTransactionCode)kvp.Key.TransactionCode).GetDescription();
                                        var journal = JournalFactory.CreateJournal(kvp.Key.ParentJournalId, postingPeriodDTO.Id, kvp.Key.BranchId, kvp.Key.AlternateChannelLogId, tariffWrapper.Amount,
                                                                                    tariffWrapper.Description + " - " + transactionDescription, kvp.Key.SecondaryDescription, kvp.Key.Reference, kvp.Key.ModuleNavigationItemCode, kvp.Key.TransactionCode, null,
                                                                                    serviceHeader, tariffWrapper.Type, true, false, (int) JournalCategory.Payment);
                                        // The double entry is made against the tariff's credit and
                                        // debit GL accounts and the key's customer accounts before
                                        // the journal joins the bulk-save list.
                                        _journalEntryPostingService.PerformDoubleEntry(journal, tariffWrapper.CreditGLAccountId, tariffWrapper.DebitGLAccountId, kvp.Key.CreditCustomerAccount, kvp.Key.DebitCustomerAccount);
                                        journals.Add(journal);
                                    }
                                }
                            }
                        }

                        // Construct the TextAlert if any
                        if (accountAlertCollectionInfo.TextAlert != null)
                        {
                            // General and SMS validation messages decide the text message status:
                            // with messages A and B the reference becomes "A", newline, "B" and
                            // the status is Error; with none the status is Pending and the
                            // reference is null.
                            var validationMessages = new StringBuilder();

                            if (accountAlertCollectionInfo.HasErrors)
                            {
                                validationMessages.Append(string.Join(Environment.NewLine, accountAlertCollectionInfo.ValidationMessages));
                            }
                            if (accountAlertCollectionInfo.HasSmsErrors)
                            {
                                validationMessages.Append(string.Join(Environment.NewLine, accountAlertCollectionInfo.SmsValidationMessages));
                            }
                            // The send retry count starts at zero.
                            var textMessage = new TextMessage(accountAlertCollectionInfo.TextAlert.TextMessageRecipient, accountAlertCollectionInfo.TextAlert.TextMessageBody, validationMessages.Length != 0 ? (int)DLRStatus.Error : (int)DLRStatus.Pending,
                                validationMessages.Length != 0 ? validationMessages.ToString() : null, accountAlertCollectionInfo.TextAlert.TextMessageOrigin, accountAlertCollectionInfo.TextAlert.TextMessageCatalyst,
                                accountAlertCollectionInfo.TextAlert.TextMessagePriority, 0, accountAlertCollectionInfo.TextAlert.TextMessageSecurityCritical, accountAlertCollectionInfo.TextAlert.TextMessageCategory);

                            var textAlert = TextAlertFactory.CreateTextAlert(accountAlertCollectionInfo.TextAlert.CustomerId, textMessage);

                            textAlerts.Add(textAlert);


                            // CCs as SMS
                            if (accountAlertCollectionInfo.TextAlertCC != null && accountAlertCollectionInfo.TextAlertCC.Any())
                            {
                                // Each CC copy reuses the primary message's body, status,
                                // reference and priority; its catalyst gains " CC from " plus the
                                // primary recipient, and a null CC recipient becomes an empty
                                // string.
                                foreach (var ccRecipient in accountAlertCollectionInfo.TextAlertCC)
                                {
                                    // CC copies inherit an Error status, so an errored primary's
                                    // CCs are saved but, like it, never forwarded to the broker.
                                    var textMessageCC = new TextMessage(ccRecipient ?? "", textMessage.Body, textMessage.DLRStatus, textMessage.Reference, textMessage.Origin,
                                        textMessage.Catalyst + " CC from " + textMessage.Recipient, textMessage.Priority, textMessage.SendRetry, textMessage.SecurityCritical, textMessage.Category, textMessage.AvailableBalance);
                                    var textAlertCC = TextAlertFactory.CreateTextAlert(textAlert.CustomerId, textMessageCC);
                                    textAlerts.Add(textAlertCC);
                                }
                            }
                        }

                        // Construct the EmailAlert if any
                        if (accountAlertCollectionInfo.EmailAlert != null)
                        {
                            // Email status uses general and email validation messages only; SMS
                            // errors do not affect it.
                            var validationMessages = new StringBuilder();
                            if (accountAlertCollectionInfo.HasErrors)
                            {
                                validationMessages.Append(string.Join(Environment.NewLine, accountAlertCollectionInfo.ValidationMessages));
                            }
                            if (accountAlertCollectionInfo.HasEmailErrors)
                            {
                                validationMessages.Append(string.Join(Environment.NewLine, accountAlertCollectionInfo.EmailValidationMessages));
                            }

                            // Set the CC eMails
                            if (accountAlertCollectionInfo.EmailAlertCC != null && accountAlertCollectionInfo.EmailAlertCC.Any())
                            {
                                // This writes into the caller's EmailAlert object; CC entries
                                // "first" and "second" become "first;second".
                                accountAlertCollectionInfo.EmailAlert.MailMessageCC = string.Join(";", accountAlertCollectionInfo.EmailAlertCC);
                            }

                            // As with text, any validation text makes the status Error with the
                            // messages as reference; otherwise it is Pending with a null reference
                            // and zero send retries.
                            var mailMessage = new MailMessage(accountAlertCollectionInfo.EmailAlert.MailMessageFrom, accountAlertCollectionInfo.EmailAlert.MailMessageTo, accountAlertCollectionInfo.EmailAlert.MailMessageCC,
                                accountAlertCollectionInfo.EmailAlert.MailMessageSubject, accountAlertCollectionInfo.EmailAlert.MailMessageBody, accountAlertCollectionInfo.EmailAlert.MailMessageIsBodyHtml, validationMessages.Length != 0 ? (int)DLRStatus.Error : (int)DLRStatus.Pending,
                                validationMessages.Length != 0 ? validationMessages.ToString() : null, accountAlertCollectionInfo.EmailAlert.MailMessageOrigin, accountAlertCollectionInfo.EmailAlert.MailMessageCatalyst,
                                accountAlertCollectionInfo.EmailAlert.MailMessagePriority, 0, accountAlertCollectionInfo.EmailAlert.MailMessageSecurityCritical, accountAlertCollectionInfo.EmailAlert.MailMessageAttachments);
                            
                            var emailAlert = EmailAlertFactory.CreateEmailAlert(accountAlertCollectionInfo.EmailAlert.CustomerId, mailMessage);
                            emailAlerts.Add(emailAlert);
                        }

                        // Journals, text alerts and email alerts for this item go to BulkSave
                        // together, and the callback decides what follows from the outcome it
                        // reports in the wrapper.
                        _journalEntryPostingService.BulkSave(serviceHeader, delegate (BulkCopyWrapper cb)
                        {
                            // Alerts reach the broker only when rows were written, and only those
                            // still Pending, so errored alerts stay stored but unsent.
                            if (cb.RowCount > 0)
                            {
                                if (textAlerts.Any())
                                {
                                    _brokerService.ProcessTextAlerts(DMLCommand.Insert, serviceHeader, textAlerts.Where((TextAlert x) => { return x.TextMessage.DLRStatus == (byte)DLRStatus.Pending; }).ProjectedAsCollection<TextAlertDTO>().ToArray());
                                }
                                if (emailAlerts.Any())
                                {
                                    _brokerService.ProcessEmailAlerts(DMLCommand.Insert, serviceHeader, emailAlerts.Where((EmailAlert x) => { return x.MailMessage.DLRStatus == (byte)DLRStatus.Pending; }).ProjectedAsCollection<EmailAlertDTO>().ToArray());
                                }
                            }
                            else if (cb.ExceptionRaised)
                            {
                                // A bulk-save exception is recorded on the job; the mark only
                                // succeeds while the job is still Posted.
                                MarkNotificationJobExceptionRaised(notificationJobId, cb.ExceptionMessage, serviceHeader);
                            }
                            else if (accountAlertCollectionInfo.HasErrors)
                            {
                                // With no rows, no exception but general validation errors, the
                                // joined messages are recorded instead; if none of these branches
                                // applies the job stays Posted.
                                MarkNotificationJobExceptionRaised(notificationJobId, string.Join(Environment.NewLine, accountAlertCollectionInfo.ValidationMessages), serviceHeader);
                            }
                            // Each item's callback overwrites this flag, so the method returns
                            // whatever the latest callback assigned before it returns.
                            notificationJobSaveResult = cb.RowCount > 0;

                        }, journals, textAlerts: textAlerts, emailAlerts: emailAlerts);

                    }
                }
            }
            // An empty or null item list still marks the job Posted but returns false, because no
            // callback ever sets the flag.
            return notificationJobSaveResult;
        }

        /// <summary>
        /// Resets a Posted or Exception job to Queued, clears its exception message and
        /// re-announces it to the broker; an empty Id, missing job or other status returns false.
        /// </summary>
        public bool UnPostNotificationJob(Guid notificationJobId, ServiceHeader serviceHeader)
        {
            var notificationJobSaveResult = false;

            if (notificationJobId == Guid.Empty)
            {
                return notificationJobSaveResult;
            }

            using (IDbContextScope dbContextScope = _dbContextScopeFactory.Create())
            {

                var notificationJob = _notificationJobRepository.Get(notificationJobId, serviceHeader);

                if (notificationJob != null)
                {

                    // Queued and any other status match no case and leave the result false without
                    // saving.
                    switch (notificationJob.Status)
                    {
                        case (byte)NotificationJobStatus.Posted:
                        case (byte)NotificationJobStatus.Exception:
                            notificationJob.Status = (byte)NotificationJobStatus.Queued;
                            notificationJob.ExceptionMessage = null;
                            notificationJobSaveResult = dbContextScope.SaveChanges(serviceHeader) > 0;

                            break;
                    }

                }

            }


            // The broker receives an Update carrying only the Id, after the scope is disposed and
            // only when the save changed rows.
            if (notificationJobSaveResult)
            {
                var notificationJobDTOLocalRef = new NotificationJobDTO()
                {
                    Id = notificationJobId,
                };
                _brokerService.ProcessNotificationJobs(DMLCommand.Update, serviceHeader, notificationJobDTOLocalRef);
            }

            return notificationJobSaveResult;
        }

        /// <summary>
        /// Moves a Queued job to Posted and fills in alert type and customer from the first item
        /// that carries an AccountAlert; any other status returns false.
        /// </summary>
        private bool MarkNotificationJobPosted(Guid notificationJobId, List<AccountAlertCollectionInfo> accountAlertCollectionInfoList, ServiceHeader serviceHeader)
        {
            var notificationJobSaveResult = false;

            if (notificationJobId == Guid.Empty)
            {
                return notificationJobSaveResult;
            }

            using (IDbContextScope dbContextScope = _dbContextScopeFactory.Create())
            {

                var notificationJob = _notificationJobRepository.Get(notificationJobId, serviceHeader);

                if (notificationJob != null)
                {

                    if (notificationJob.Status == (byte)NotificationJobStatus.Queued)
                    {

                        notificationJob.Status = (byte)NotificationJobStatus.Posted;

                        if (accountAlertCollectionInfoList != null && accountAlertCollectionInfoList.Any())
                        {
                            // Only the first item with a non-null AccountAlert is used: it sets
                            // AlertType when the job's is None and CustomerId when the job has
                            // none, then the loop stops.
                            foreach (var accountAlertCollectionInfoItem in accountAlertCollectionInfoList)
                            {
                                if (accountAlertCollectionInfoItem.AccountAlert != null)
                                {
                                    if (notificationJob.AlertType == (byte)AlertType.None) notificationJob.AlertType = (byte)accountAlertCollectionInfoItem.AccountAlert.Type;
                                    if (!notificationJob.CustomerId.HasValue) notificationJob.CustomerId = accountAlertCollectionInfoItem.AccountAlert.CustomerId;
                                    break;
                                }
                            }
                        }

                        // Any non-negative save count counts as success here.
                        notificationJobSaveResult = dbContextScope.SaveChanges(serviceHeader) >= 0;
                    }


                }
            }
            return notificationJobSaveResult;
        }

        /// <summary>
        /// Moves a Posted job to Exception and stores the message; an empty Id, missing job or
        /// other status returns false.
        /// </summary>
        private bool MarkNotificationJobExceptionRaised(Guid notificationJobId, String exceptionMessage, ServiceHeader serviceHeader)
        {
            var notificationJobSaveResult = false;

            if (notificationJobId == Guid.Empty)
            {
                return notificationJobSaveResult;
            }

            using (IDbContextScope dbContextScope = _dbContextScopeFactory.Create())
            {

                var notificationJob = _notificationJobRepository.Get(notificationJobId, serviceHeader);

                if (notificationJob != null)
                {

                    // Because only Posted jobs qualify, a second call on the same job finds it in
                    // Exception, returns false and keeps the first message.
                    if (notificationJob.Status == (byte)NotificationJobStatus.Posted)
                    {

                        notificationJob.Status = (byte)NotificationJobStatus.Exception;
                        notificationJob.ExceptionMessage = exceptionMessage;
                        notificationJobSaveResult = dbContextScope.SaveChanges(serviceHeader) > 0;
                    }


                }
            }
            return notificationJobSaveResult;
        }
    }
}
