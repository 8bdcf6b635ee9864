/*
 * Adds journals, text alerts and e-mail alerts through their repositories inside one scope and
 * saves them with a single SaveChanges call; a null list counts as empty. The row count, or the
 * message of a caught exception, goes into a BulkCopyWrapper that is passed to the callback
 * afterwards. A failure while adding or saving therefore reaches callers only through the
 * callback's ExceptionRaised flag and message, never as an exception.
 */
using System;
using System.Collections.Generic;
using Domain.MainBoundedContext.AccountsModule.Aggregates.JournalAgg;
using Domain.MainBoundedContext.MessagingModule.Aggregates.EmailAlertAgg;
using Domain.MainBoundedContext.MessagingModule.Aggregates.TextAlertAgg;
using Domain.Seedwork;
using Infrastructure.Crosscutting.Framework.Extensions;
using Infrastructure.Crosscutting.Framework.Utils;
using Valrezo.EntityFramework.Interfaces;

namespace Application.MainBoundedContext.Services
{
    /// <summary>
    /// The posting of journals together with the text and e-mail alerts that they raise, in one unit of work.
    /// </summary>
    public partial class JournalEntryPostingService
    {
        public void BulkSave(ServiceHeader serviceHeader, Action<BulkCopyWrapper> callback, List<Journal> journals, List<TextAlert> textAlerts, List<EmailAlert> emailAlerts)
        {
            var result = new BulkCopyWrapper();

            try
            {
                using (var scope = _dbContextScopeFactory.Create(DbContextScopeOption.None))
                {
                    (journals ?? new List<Journal>()).ForEach(journal => _journalRepository.Add(journal, serviceHeader));

                    (textAlerts ?? new List<TextAlert>()).ForEach(textAlert => _textAlertRepository.Add(textAlert, serviceHeader));

                    (emailAlerts ?? new List<EmailAlert>()).ForEach(emailAlert => _emailAlertRepository.Add(emailAlert, serviceHeader));

                    // The count covers all three kinds of record together, as SaveChanges reports
                    // it.
                    result.RowCount = scope.SaveChanges(serviceHeader);
                }
            }
            catch (Exception exception)
            {
                result.ExceptionRaised = true;
                result.ExceptionMessage = exception.GetFullMessage();
            }

            // This runs outside the try, so an exception thrown by the callback itself reaches the
            // caller.
            if (callback != null)
                callback(result);
        }
    }
}
