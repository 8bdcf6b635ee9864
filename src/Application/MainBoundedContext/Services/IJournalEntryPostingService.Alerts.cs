/*
 * Declares the BulkSave overload that takes text and e-mail alert lists next to the journals, so
 * all three go through one save call and one callback.
 */
using System;
using System.Collections.Generic;
using Domain.MainBoundedContext.AccountsModule.Aggregates.JournalAgg;
using Domain.MainBoundedContext.MessagingModule.Aggregates.EmailAlertAgg;
using Domain.MainBoundedContext.MessagingModule.Aggregates.TextAlertAgg;
using Infrastructure.Crosscutting.Framework.Utils;

namespace Application.MainBoundedContext.Services
{
    public partial interface IJournalEntryPostingService
    {
        void BulkSave(ServiceHeader serviceHeader, Action<BulkCopyWrapper> callback, List<Journal> journals, List<TextAlert> textAlerts, List<EmailAlert> emailAlerts);
    }
}
