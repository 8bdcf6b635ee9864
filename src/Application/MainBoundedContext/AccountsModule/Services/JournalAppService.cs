/*
 * Reads journals and reverses them. Lookups run in read-only DbContext scopes and map to DTOs.
 * FindJournalSummaryDTOs matches journals by the JournalNumberId they keep, and its daysCap
 * overload filters that result in memory by creation date. ReverseJournals opens one writable
 * scope for the whole batch, adds a negated copy of each journal not yet reversed, flags the
 * original, and saves once. Any exception becomes a false result with its message instead of being
 * thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Application.MainBoundedContext.DTO.AccountsModule;
using Domain.MainBoundedContext.AccountsModule.Aggregates.JournalAgg;
using Domain.MainBoundedContext.AccountsModule.Aggregates.JournalEntryAgg;
using Domain.Seedwork;
using Domain.Seedwork.Specification;
using Infrastructure.Crosscutting.Framework.Extensions;
using Infrastructure.Crosscutting.Framework.Utils;
using Valrezo.EntityFramework.Interfaces;

namespace Application.MainBoundedContext.AccountsModule.Services
{
    public class JournalAppService : IJournalAppService
    {
        private readonly IDbContextScopeFactory _dbContextScopeFactory;
        private readonly IRepository<Journal> _journalRepository;

        public JournalAppService(IDbContextScopeFactory dbContextScopeFactory, IRepository<Journal> journalRepository)
        {
            if (dbContextScopeFactory == null)
                throw new ArgumentNullException("dbContextScopeFactory");
            if (journalRepository == null)
                throw new ArgumentNullException("journalRepository");

            _dbContextScopeFactory = dbContextScopeFactory;
            _journalRepository = journalRepository;
        }

        #region IJournalAppService Members

        public JournalDTO FindJournal(Guid journalId, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                return _journalRepository.Get<JournalDTO>(journalId, serviceHeader);
            }
        }

        /// <summary>
        /// The journals made for the given documents (by the document id each journal keeps).
        /// </summary>
        public List<JournalSummaryDTO> FindJournalSummaryDTOs(Guid[] journalNumberIds, ServiceHeader serviceHeader)
        {
            // A null array is treated as empty, so the query still runs and simply matches no
            // journal.
            var ids = journalNumberIds ?? new Guid[0];

            using (_dbContextScopeFactory.CreateReadOnly())
            {
                // Journals with no JournalNumberId are excluded by the HasValue test before
                // Contains is evaluated.
                return _journalRepository.AllMatching<JournalSummaryDTO>(new DirectSpecification<Journal>(x => x.JournalNumberId.HasValue && ids.Contains(x.JournalNumberId.Value)), serviceHeader);
            }
        }

        /// <summary>
        /// As above, for journals made in the last daysCap days.
        /// </summary>
        public List<JournalSummaryDTO> FindJournalSummaryDTOs(int daysCap, Guid[] journalNumberIds, ServiceHeader serviceHeader)
        {
            // DateTime.Today is local midnight, so daysCap 7 keeps journals created from 00:00
            // seven days back onward. daysCap 0 keeps only today's journals, and a negative
            // daysCap moves the cut-off into the future, so nothing is kept.
            var fromDate = DateTime.Today.AddDays(-daysCap);

            // The date filter runs in memory after every matching summary has been loaded, so the
            // database query is identical to the one in the overload without daysCap.
            return FindJournalSummaryDTOs(journalNumberIds, serviceHeader).Where(x => x.CreatedDate >= fromDate).ToList();
        }

        /// <summary>
        /// Posts, for each journal not yet reversed, a journal with its entries negated, and marks
        /// the original reversed. Returns whether it saved, and the reason when it did not.
        /// </summary>
        public Tuple<bool, string> ReverseJournals(string primaryDescription, string secondaryDescription, int moduleNavigationItemCode, ServiceHeader serviceHeader, params JournalDTO[] journalDTOs)
        {
            // Everything inside, including the final save, is caught below. Callers therefore read
            // failure from Item1 and its text from Item2 rather than from an exception.
            try
            {
                // One writable scope spans the whole loop, so all reversals and IsReversed flags
                // are written by the single SaveChanges call.
                using (var scope = _dbContextScopeFactory.Create())
                {
                    // A null params array counts as no journals: the loop is skipped, the save
                    // still runs, and the result is true. A null element inside the array throws
                    // on journalDTO.Id, and the catch returns false.
                    foreach (var journalDTO in journalDTOs ?? new JournalDTO[0])
                    {
                        // The entity is reloaded by the DTO's Id, so Id is the only field of each
                        // DTO that is used.
                        var journal = _journalRepository.Get(journalDTO.Id, serviceHeader);

                        // Skipping journals that are missing or already reversed keeps a journal
                        // from receiving a second reversal on a later call.
                        if (journal == null || journal.IsReversed)
                            continue;

                        // The reversal keeps the original's posting period, branch, document id,
                        // total, reference, transaction code, charge type and category, but is
                        // dated today. A null primaryDescription yields "Reversal - " plus the
                        // original's text, for example "Reversal - Loan disbursement". A null
                        // secondaryDescription keeps the original's.
                        var reversal = JournalFactory.CreateJournal(journal.Id, journal.PostingPeriodId, journal.BranchId, journal.JournalNumberId, journal.TotalValue,
                            primaryDescription ?? string.Format("Reversal - {0}", journal.PrimaryDescription), secondaryDescription ?? journal.SecondaryDescription, journal.Reference,
                            moduleNavigationItemCode, journal.TransactionCode, DateTime.Today, serviceHeader, journal.ChargeType, journal.SuppressAccountAlert, true, journal.Category);

                        // Each entry is copied with its accounts, customer account, cost center,
                        // remarks and reference, but with Amount multiplied by -1 (for example,
                        // 1500 becomes -1500). The reversal therefore nets the original to zero on
                        // every account it touched.
                        foreach (var journalEntry in journal.JournalEntries)
                            reversal.JournalEntries.Add(JournalEntryFactory.CreateJournalEntry(reversal, journalEntry.ChartOfAccountId, journalEntry.ContraChartOfAccountId, journalEntry.CustomerAccountId,
                                journalEntry.Amount * decimal.MinusOne, journalEntry.CostCenterId, journalEntry.Remarks, journalEntry.ReferenceType, journalEntry.ReferenceId));

                        // This flag on the loaded entity is what the IsReversed check above reads
                        // on later calls.
                        journal.IsReversed = true;

                        _journalRepository.Add(reversal, serviceHeader);
                    }

                    // Nothing is written before this call, so an exception on any journal in the
                    // batch leaves the whole batch unsaved.
                    scope.SaveChanges(serviceHeader);

                    return Tuple.Create(true, (string)null);
                }
            }
            catch (Exception exception)
            {
                // Item2 carries the exception's text as built by GetFullMessage, and Item1 is
                // false.
                return Tuple.Create(false, exception.GetFullMessage());
            }
        }

        #endregion
    }
}
