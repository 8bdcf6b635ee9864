/*
 * Declares journal reads by id and by document ids, optionally limited to recent days. It also
 * declares a batch reversal that returns a success flag paired with an error text.
 * JournalAppService implements it.
 */
using System;
using System.Collections.Generic;
using Application.MainBoundedContext.DTO.AccountsModule;
using Infrastructure.Crosscutting.Framework.Utils;

namespace Application.MainBoundedContext.AccountsModule.Services
{
    public interface IJournalAppService
    {
        JournalDTO FindJournal(Guid journalId, ServiceHeader serviceHeader);

        List<JournalSummaryDTO> FindJournalSummaryDTOs(Guid[] journalNumberIds, ServiceHeader serviceHeader);

        List<JournalSummaryDTO> FindJournalSummaryDTOs(int daysCap, Guid[] journalNumberIds, ServiceHeader serviceHeader);

        Tuple<bool, string> ReverseJournals(string primaryDescription, string secondaryDescription, int moduleNavigationItemCode, ServiceHeader serviceHeader, params JournalDTO[] journalDTOs);
    }
}
