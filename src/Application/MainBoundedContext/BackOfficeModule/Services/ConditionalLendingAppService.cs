/*
 * Answers whether a customer has any conditional lending record for a given loan product by
 * counting matching records in a read-only database scope.
 */
using System;
using System.Threading.Tasks;
using Domain.MainBoundedContext.BackOfficeModule.Aggregates.ConditionalLendingAgg;
using Domain.Seedwork;
using Infrastructure.Crosscutting.Framework.Utils;
using Valrezo.EntityFramework.Interfaces;

namespace Application.MainBoundedContext.BackOfficeModule.Services
{
    public class ConditionalLendingAppService : IConditionalLendingAppService
    {
        private readonly IDbContextScopeFactory _dbContextScopeFactory;
        private readonly IRepository<ConditionalLending> _conditionalLendingRepository;

        /// <summary>
        /// Both dependencies are required; a null one throws at construction instead of failing on
        /// first use.
        /// </summary>
        public ConditionalLendingAppService(IDbContextScopeFactory dbContextScopeFactory, IRepository<ConditionalLending> conditionalLendingRepository)
        {
            if (dbContextScopeFactory == null)
                throw new ArgumentNullException("dbContextScopeFactory");

            if (conditionalLendingRepository == null)
                throw new ArgumentNullException("conditionalLendingRepository");

            _dbContextScopeFactory = dbContextScopeFactory;
            _conditionalLendingRepository = conditionalLendingRepository;
        }

        public async Task<bool> FetchCustomerConditionalLendingStatusAsync(Guid customerId, Guid loanProductId, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                // True when the count is at least one; the await sits inside the using so the
                // scope stays open until the count finishes and is disposed only afterwards.
                return await _conditionalLendingRepository.AllMatchingCountAsync(ConditionalLendingSpecifications.ConditionalLendingWithCustomerIdAndLoanProductId(customerId, loanProductId), serviceHeader) > 0;
            }
        }
    }
}
