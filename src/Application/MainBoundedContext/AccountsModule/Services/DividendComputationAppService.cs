/*
 * Serves read-only lookups of dividend computation records and hands them back as DTOs. Both
 * queries open a read-only database scope, build a specification, pass it to the injected
 * repository and project the entities into DTOs before the scope is disposed. The two overloads
 * differ in how they select records: one by customer id, and the other by free text and a filter
 * code, in pages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Application.MainBoundedContext.DTO.AccountsModule;
using Domain.MainBoundedContext.AccountsModule.Aggregates.DividendComputationAgg;
using Domain.Seedwork;
using Infrastructure.Crosscutting.Framework.Utils;
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.Extensions;
using Application.Seedwork;
using Domain.Seedwork.Specification;
using Valrezo.EntityFramework.Interfaces;

namespace Application.MainBoundedContext.AccountsModule.Services
{
    public class DividendComputationAppService : IDividendComputationAppService
    {
        readonly IDbContextScopeFactory _dbContextScopeFactory;
        readonly IRepository<DividendComputation> _dividendComputationRepository;

        public DividendComputationAppService(IDbContextScopeFactory dbContextScopeFactory, IRepository<DividendComputation> dividendComputationRepository)
        {
            // Both dependencies are checked here, so a missing one fails at construction rather
            // than on the first query.
            if (dbContextScopeFactory == null) throw new ArgumentNullException("dbContextScopeFactory");
            if (dividendComputationRepository == null) throw new ArgumentNullException("dividendComputationRepository");

            _dbContextScopeFactory = dbContextScopeFactory;
            _dividendComputationRepository = dividendComputationRepository;
        }

        public async Task<List<DividendComputationDTO>> FindDividendsComputationsAsync(Guid customerId, ServiceHeader serviceHeader)
        {
            // The await runs inside the using block, so the query completes before the read-only
            // scope is disposed.
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var spec = DividendComputationSpecifications.DividendComputationWithCustomerId(customerId);

                var specResults = await _dividendComputationRepository.AllMatchingAsync(spec, serviceHeader);
                // When nothing matches, the method returns null rather than an empty list, so
                // callers must check for null.
                if (specResults != null && specResults.Any()) return specResults.ProjectedAsCollection<DividendComputationDTO>();
                return null;
            }
        }

        public async Task<PageCollectionInfo<DividendComputationDTO>> FindDividendsComputationsAsync(string text, int dividendComputationFilter, int pageIndex,
                    int pageSize, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var spec = DividendComputationSpecifications.FullText(text, dividendComputationFilter);

                // Paged results are ordered by SequentialId, which keeps the page boundaries
                // stable between calls.
                var sortList = new List<string>() { "SequentialId" };
                var specResults = await _dividendComputationRepository.AllMatchingPagedAsync(spec, pageIndex, pageSize, sortList, true, serviceHeader);

                // A null paged result from the repository is passed on to the caller as null.
                if (specResults != null)
                {
                    var seedworkResult = specResults.PageCollection.ProjectedAsCollection<DividendComputationDTO>();
                    var itemsCount = specResults.ItemsCount;
                    // Only the current page is projected, and the repository's ItemsCount is
                    // passed through alongside it.
                    var dtoResult = new PageCollectionInfo<DividendComputationDTO> { PageCollection = seedworkResult, ItemsCount = itemsCount };

                    return dtoResult;

                }

                return null;
            }
        }
    }
}
