/*
 * Reads chart-of-account entries and works out one account's balance from the journal entries
 * posted to it. Lookups of the system GL account mapping are handed straight to the journal entry
 * posting service. Each read runs in a read-only database context scope created for that call and
 * disposed when it returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.AccountsModule;
using Application.MainBoundedContext.DTO.Extensions;
using Application.MainBoundedContext.Services;
using Domain.MainBoundedContext.AccountsModule.Aggregates.ChartOfAccountAgg;
using Domain.MainBoundedContext.AccountsModule.Aggregates.JournalEntryAgg;
using Domain.Seedwork;
using Domain.Seedwork.Specification;
using Infrastructure.Crosscutting.Framework.Utils;
using Valrezo.EntityFramework.Interfaces;

namespace Application.MainBoundedContext.AccountsModule.Services
{
    public class ChartOfAccountAppService : IChartOfAccountAppService
    {
        private readonly IDbContextScopeFactory _dbContextScopeFactory;
        private readonly IRepository<ChartOfAccount> _chartOfAccountRepository;
        private readonly IRepository<JournalEntry> _journalEntryRepository;
        private readonly IJournalEntryPostingService _journalEntryPostingService;

        /// <summary>
        /// Every dependency is required; a null one throws ArgumentNullException naming the missing
        /// argument.
        /// </summary>
        public ChartOfAccountAppService(IDbContextScopeFactory dbContextScopeFactory, IRepository<ChartOfAccount> chartOfAccountRepository, IRepository<JournalEntry> journalEntryRepository, IJournalEntryPostingService journalEntryPostingService)
        {
            if (dbContextScopeFactory == null)
                throw new ArgumentNullException("dbContextScopeFactory");
            if (chartOfAccountRepository == null)
                throw new ArgumentNullException("chartOfAccountRepository");
            if (journalEntryRepository == null)
                throw new ArgumentNullException("journalEntryRepository");
            if (journalEntryPostingService == null)
                throw new ArgumentNullException("journalEntryPostingService");

            _dbContextScopeFactory = dbContextScopeFactory;
            _chartOfAccountRepository = chartOfAccountRepository;
            _journalEntryRepository = journalEntryRepository;
            _journalEntryPostingService = journalEntryPostingService;
        }

        #region IChartOfAccountAppService Members

        /// <summary>
        /// Matches on AccountCode only, so the result holds every entry that carries that code,
        /// projected to DTOs.
        /// </summary>
        public List<ChartOfAccountDTO> FindChartOfAccounts(int accountCode, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                return _chartOfAccountRepository.AllMatching<ChartOfAccountDTO>(new DirectSpecification<ChartOfAccount>(x => x.AccountCode == accountCode), serviceHeader);
            }
        }

        /// <summary>
        /// The account with its balance: the sum of the journal entries posted to it.
        /// </summary>
        public GeneralLedgerAccount FindGeneralLedgerAccount(Guid chartOfAccountId, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var generalLedgerAccount = _chartOfAccountRepository.Get<GeneralLedgerAccount>(chartOfAccountId, serviceHeader);

                // When no account has this id the method returns null and runs no balance query.
                if (generalLedgerAccount != null)
                {
                    // The journal entry table name is the configured prefix followed by the
                    // repository's pluralized entity name in lower case; COALESCE turns the NULL
                    // that SUM gives for an account with no entries into 0.
                    var sql = string.Format("SELECT COALESCE(SUM(amount), 0) FROM {0}{1} WHERE chartofaccountid = @ChartOfAccountId", DefaultSettings.Instance.TablePrefix, _journalEntryRepository.Pluralize().ToLowerInvariant());

                    // The id goes in as the @ChartOfAccountId parameter; Single takes the one row
                    // that the aggregate query returns.
                    generalLedgerAccount.Balance = _journalEntryRepository.DatabaseSqlQuery<decimal>(sql, serviceHeader, new { ChartOfAccountId = chartOfAccountId }).Single();
                }

                return generalLedgerAccount;
            }
        }

        public SystemGeneralLedgerAccountMappingSummaryDTO GetCachedSystemGeneralLedgerAccountMappingForSystemGeneralLedgerAccountCode(int systemGeneralLedgerAccountCode, ServiceHeader serviceHeader)
        {
            // The mapping comes from the posting service's cached lookup, keyed by the system GL
            // account code.
            return _journalEntryPostingService.GetCachedSystemGeneralLedgerAccountMappingForSystemGeneralLedgerAccountCode(systemGeneralLedgerAccountCode, serviceHeader);
        }

        public SystemGeneralLedgerAccountMappingSummaryDTO GetSystemGeneralLedgerAccountMappingForSystemGeneralLedgerAccountCode(int systemGeneralLedgerAccountCode, ServiceHeader serviceHeader)
        {
            // Calls the cached variant, so both public mapping methods return the same cached
            // result.
            return GetCachedSystemGeneralLedgerAccountMappingForSystemGeneralLedgerAccountCode(systemGeneralLedgerAccountCode, serviceHeader);
        }

        #endregion
    }
}
