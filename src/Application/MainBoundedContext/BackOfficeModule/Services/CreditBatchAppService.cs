/*
 * Reads the credit batch entries of a customer, projected to DTOs, inside a read-only database
 * scope opened per call.
 */
using System;
using System.Collections.Generic;
using Application.MainBoundedContext.DTO.AccountsModule;
using Application.MainBoundedContext.DTO.Extensions;
using Domain.MainBoundedContext.AccountsModule.Aggregates.CreditBatchEntryAgg;
using Domain.Seedwork;
using Infrastructure.Crosscutting.Framework.Utils;
using Valrezo.EntityFramework.Interfaces;

namespace Application.MainBoundedContext.BackOfficeModule.Services
{
    public class CreditBatchAppService : ICreditBatchAppService
    {
        private readonly IDbContextScopeFactory _dbContextScopeFactory;
        private readonly IRepository<CreditBatchEntry> _creditBatchEntryRepository;

        /// <summary>
        /// Both dependencies are required; a null one throws at construction.
        /// </summary>
        public CreditBatchAppService(IDbContextScopeFactory dbContextScopeFactory, IRepository<CreditBatchEntry> creditBatchEntryRepository)
        {
            if (dbContextScopeFactory == null)
                throw new ArgumentNullException("dbContextScopeFactory");

            if (creditBatchEntryRepository == null)
                throw new ArgumentNullException("creditBatchEntryRepository");

            _dbContextScopeFactory = dbContextScopeFactory;
            _creditBatchEntryRepository = creditBatchEntryRepository;
        }

        public List<CreditBatchEntryDTO> FindLoanAppraisalCreditBatchEntriesByCustomerId(Guid customerId, Guid loanProductId, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                // Returns every entry matching the customer-id specification; projecting to a
                // collection inside the using block runs the query before the scope is disposed.
                return _creditBatchEntryRepository.AllMatching(CreditBatchEntrySpecifications.CreditBatchEntryWithCustomerId(customerId), serviceHeader).ProjectedAsCollection<CreditBatchEntryDTO>();
            }
        }
    }
}
