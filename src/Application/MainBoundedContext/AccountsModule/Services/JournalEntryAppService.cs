using System;
using System.Linq;
using Application.MainBoundedContext.DTO.AccountsModule;
using Domain.MainBoundedContext.AccountsModule.Aggregates.JournalEntryAgg;
using Domain.Seedwork;
using Infrastructure.Crosscutting.Framework.Utils;
using Infrastructure.Data.MainBoundedContext.UnitOfWork;
using Valrezo.EntityFramework.Interfaces;

namespace Application.MainBoundedContext.AccountsModule.Services
{
    public class JournalEntryAppService : IJournalEntryAppService
    {
        private readonly IDbContextScopeFactory _dbContextScopeFactory;
        private readonly IRepository<JournalEntry> _journalEntryRepository;

        public JournalEntryAppService(IDbContextScopeFactory dbContextScopeFactory, IRepository<JournalEntry> journalEntryRepository)
        {
            if (dbContextScopeFactory == null)
                throw new ArgumentNullException("dbContextScopeFactory");
            if (journalEntryRepository == null)
                throw new ArgumentNullException("journalEntryRepository");

            _dbContextScopeFactory = dbContextScopeFactory;
            _journalEntryRepository = journalEntryRepository;
        }

        #region IJournalEntryAppService Members

        /// <summary>
        /// The total value of the account's entries, from startDate to endDate (whole days), of
        /// journals with the given transaction code.
        /// </summary>
        public decimal FindValueOfCustomerAccountTransactionsDone(CustomerAccountDTO customerAccountDTO, DateTime startDate, DateTime endDate, int transactionCode, ServiceHeader serviceHeader)
        {
            if (customerAccountDTO == null)
                return 0m;

            var sql = string.Format("SELECT COALESCE(SUM(ABS(e.amount)), 0) FROM {0}{1} e JOIN {0}{2} j ON j.id = e.journalid WHERE e.customeraccountid = @CustomerAccountId AND j.transactioncode = @TransactionCode AND e.createddate >= @StartDate AND e.createddate < @EndDate",
                DefaultSettings.Instance.TablePrefix, _journalEntryRepository.Pluralize().ToLowerInvariant(), Pluralizer.Pluralize("Journal").ToLowerInvariant());

            using (_dbContextScopeFactory.CreateReadOnly())
            {
                return _journalEntryRepository.DatabaseSqlQuery<decimal>(sql, serviceHeader, new { CustomerAccountId = customerAccountDTO.Id, TransactionCode = transactionCode, StartDate = startDate.Date, EndDate = endDate.Date.AddDays(1) }).Single();
            }
        }

        #endregion
    }
}
